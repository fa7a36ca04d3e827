/// <summary>
/// Names each campaign with an explicit integer value, zero through four.
/// </summary>
public enum CurrentCampaign
{
	bulge = 0,
	baltics = 1,
	elAlamein = 2,
	berlin = 3,
	tunisia = 4
}
