// Stand-in for the ad network's banner view (Banner); not the wrapper's code. The game only names the type.

public class Banner
{
}
