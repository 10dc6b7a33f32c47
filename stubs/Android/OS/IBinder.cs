// Stands in for Android.OS.IBinder: a token naming a window (View.WindowToken).
namespace Android.OS
{
    public interface IBinder
    {
    }
}
