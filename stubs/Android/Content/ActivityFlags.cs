// Stands in for Android.Content.ActivityFlags: an intent's flags (here, the grants of access to the Uri it carries).
using System;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        GrantPersistableUriPermission = 64,
    }
}
