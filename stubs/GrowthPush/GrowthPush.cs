// Stand-in for GrowthPush (Growth Push notification SDK): there is no push service here; the initialize settings and the sender id of the device-token request are recorded.
public class GrowthPush
{
	public enum Environment
	{
		Unknown = 0,
		Development = 1,
		Production = 2,
	}

	static readonly GrowthPush s_Instance = new GrowthPush();

	internal string applicationId;
	internal string credentialId;
	internal Environment environment;
	internal string senderId;

	GrowthPush()
	{
	}

	public static GrowthPush GetInstance()
	{
		return s_Instance;
	}

	public void Initialize(string applicationId, string credentialId, Environment environment)
	{
		this.applicationId = applicationId;
		this.credentialId = credentialId;
		this.environment = environment;
	}

	public void RequestDeviceToken(string senderId)
	{
		this.senderId = senderId;
	}
}
