/// <summary>
/// An empty class with no members, so its instances hold no state.
/// </summary>
public class UIPopupLayer
{
}
