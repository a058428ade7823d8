/// <summary>
/// Void callback type taking a single TimeLine argument.
/// </summary>
public delegate void TimeCallback(TimeLine timeLine);
