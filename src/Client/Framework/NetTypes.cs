namespace Client.Framework
{
    /// <summary>
    /// Base URL chosen by NHRequest: 1 is the server URL, 3 the second code-box URL, 99 the Apple
    /// inner URL, and anything else the code-box URL.
    /// </summary>
    public struct Net_URLType
    {
        public const int DefaultURL = 0;
        public const int ActiveURL = 0;
        public const int PayURL = 99;
    }

    /// <summary>
    /// Same values as Net_URLType, named after the server module a route belongs to.
    /// </summary>
    public struct ServerModule
    {
        public const int SchoolModule = 0;
        public const int warmUp = 1;
        public const int pyThonWeb = 3;
    }

    /// <summary>
    /// Cast to BestHTTP's HTTPMethods, where Post is 2.
    /// </summary>
    public struct Net_HttpMethods
    {
        public const int PostType = 2;
    }

    public struct Method
    {
        public const int Post = Net_HttpMethods.PostType;
    }

    /// <summary>
    /// 1 sends the fields as a JSON body; any other value sends a url-encoded form.
    /// </summary>
    public struct Net_Content_Type
    {
        public const int default_type = 0;
        public const int x_www_form_urlencoded = 0;
    }

    public struct ContentType
    {
        public const int Form = Net_Content_Type.default_type;
    }
}
