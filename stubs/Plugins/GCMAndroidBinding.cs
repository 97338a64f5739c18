// Stands in for the GCM (push registration) Android binding: its registration event.
using System;

public static class GCMAndroidBinding
{
	public static event Action<string> userRegistered;
}
