/*
 * Lists the kinds of JSON token: braces, brackets, separators, literals and whitespace, plus NONE.
 */
namespace Client.Utility
{
    public enum eJSONToken
    {
        CURLY_OPEN,
        CURLY_CLOSE,
        SQUARED_OPEN,
        SQUARED_CLOSE,
        COLON,
        COMMA,
        STRING,
        NUMBER,
        WHITE_SPACE,
        TRUE,
        FALSE,
        NULL,
        NONE,
    }
}
