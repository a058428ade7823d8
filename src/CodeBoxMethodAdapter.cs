/// <summary>
/// CodeBox方法适配
/// SingleManager.Init("CodeBox") finds this class by name. The CodeBox method's hot-fix code uses
/// only the delegates and adaptors that every method has.
/// </summary>
public class CodeBoxMethodAdapter : DefaultMethodAdapter
{
}
