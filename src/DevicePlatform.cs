public enum DevicePlatform
{
	IPHONE,
	ANDROID
}
