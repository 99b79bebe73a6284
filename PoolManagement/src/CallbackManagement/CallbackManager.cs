/*
 * Declares a timing enum and two receiver interfaces, one receiving a method ID and a time.
 */
namespace CallbackManagement
{
	public enum InvokeTypeEnum 
	{ 
		Update, 
		LateUpdate,
		EndOfFrame
	}

	public interface ICallbackReceiver
	{
		void OnCallback(int methodID, float time);
	}

	public interface IJobFinish
	{
		void OnJobFinish();
	}
}
