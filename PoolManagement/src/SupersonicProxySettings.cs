/*
 * Protobuf contract for ad-network settings: per-platform application keys and flags for which ad
 * formats to initialise. Fields 3 to 8 must keep their numbers so stored data still maps.
 */
using ProtoBuf;

[ProtoContract]
public class SupersonicProxySettings : ProxySettingsBase<SupersonicProxySettings> {

	[ProtoMember(3)]
	public string AndroidApplicationKey;
	
	[ProtoMember(4)]
	public string iOSApplicationKey;
	
	[ProtoMember(5)]
	public bool InitInterstitial;
	
	[ProtoMember(6)]
	public bool InitOfferwall;
	
	[ProtoMember(7)]
	public bool InitRewardedVideo;

    [ProtoMember(8)]
    public bool AutoPrefetchInterstitial;



}
