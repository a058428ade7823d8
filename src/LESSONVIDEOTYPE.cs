/// <summary>
/// NORMAL is 0, so an unset value reads as a normal lesson.
/// </summary>
public enum LESSONVIDEOTYPE
{
    //普通课件
    NORMAL = 0, 
    
    //节假日课件
    HOLIDAY = 1,

    //主课件
    MAIN = NORMAL
}
