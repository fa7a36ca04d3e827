// Stand-in for the old ad framework's namespace UI.Advertisement, which some scripts still import.
namespace UI.Advertisement
{
    public static class AdvertisementNamespace { }
}
