/// <summary>
/// Single method taking two names and variadic arguments, returning a string.
/// </summary>
public interface INative
{
    string CallClientFunc(string funNmae, string methodName, params object[] args);
}
