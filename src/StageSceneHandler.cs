/// <summary>
/// The stage map's handler: the gift boxes report to it.
/// </summary>
public class StageSceneHandler : Scene
{
	// The map's gift boxes, wired when the scene is built.
	public JennyGift[] giftBoxes;

	// A gift box was tapped; param is { stage, gift type (a STOREITEM), how many }.
	public void OnClickJennyGift(object param)
	{
	}
}
