/*
 * Declares a three-value timing enum and a one-method completion callback interface.
 */
namespace ActionManagment
{
	public enum InvokeTypeEnum 
	{ 
		Update, 
		LateUpdate,
		EndOfFrame
	}

	public interface IJobFinish
	{
		void OnJobFinish();
	}
}
