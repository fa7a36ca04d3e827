// Stand-in for the publisher's "vg_" house-ads kit main class: bundle id and house-ads server address.
public class vg_interstitial
{
    public static string GBundleId = "";
    public static string houseadslinkbanner = "http://androidha.houseads.example";
}
