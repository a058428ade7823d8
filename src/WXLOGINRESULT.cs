/// <summary>
/// Result codes 0 to 4; NOSTART is 0 and so the default value.
/// </summary>
public enum WXLOGINRESULT
{
    NOSTART = 0,
    AUTH_SUCCESS = 1,
    AUTH_FAIL = 2,
    USER_SUCCESS = 3,
    CLIENT_INVALID = 4
}
