// Stand-in for the AdColony sample's ADCVideoZoneType enum (which ADCAdManager uses but does not declare).
public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC
}
