/// <summary>
/// Declares two options, combine and subtract; a default-initialized value is combine.
/// </summary>
public enum UGUICustomRaycastSubAreaType {
	combine,
	subtract,
}
