// Stand-in for Awesome.Iiko.ViewSession, a library of the plug-in's maker that is not served: it
// holds no views, so starting and stopping the session does nothing.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
