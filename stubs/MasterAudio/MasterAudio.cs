// Stand-in for DarkTonic's Master Audio: the scripts only import its namespace.
namespace DarkTonic.MasterAudio
{
    public static class MasterAudio { }
}
