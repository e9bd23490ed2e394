/// <summary>
/// Namespace imported by HouseCamra, OnHouseClick and TipManager; nothing in it is used.
/// </summary>
namespace UI
{
}
