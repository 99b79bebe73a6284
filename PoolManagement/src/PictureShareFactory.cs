/// <summary>
/// Contract with four calls, each taking an image file path.
/// </summary>
public interface PictureShareFactory
{
	void PictureSave(string filePath);
	void PictureFacebook(string filePath);
	void PictureTwitter(string filePath);
	void PictureEmail(string filePath);
}
