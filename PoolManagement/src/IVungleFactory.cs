/// <summary>
/// Contract to show, check availability, and check whether a reward is due.
/// </summary>
public interface IVungleFactory
{
	void Show();
	bool IsAvailable();
	bool CheckReward();
}
