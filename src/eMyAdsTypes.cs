/// <summary>
/// Two ad kinds, VIDEO and INTERSTITIAL, whose underlying values are 0 and 1.
/// </summary>
public enum eMyAdsTypes
{
	VIDEO,
	INTERSTITIAL
}
