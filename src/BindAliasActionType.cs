/// <summary>
/// Holds the two action-type strings that tell binding an alias from unbinding one.
/// </summary>
public struct BindAliasActionType
{
	public static string kGtResponseBindType = "bindAlias";
	public static string kGtResponseUnBindType = "unbindAlias";
}
