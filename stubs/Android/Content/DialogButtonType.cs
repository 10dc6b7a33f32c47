// Stands in for Android.Content.DialogButtonType: which button of an alert dialog.
namespace Android.Content
{
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }
}
