/*
 * Start fade animations on a view's opacity without awaiting them; duration defaults to 250
 * milliseconds.
 */
namespace ZALREVIA.Payments.Utils;

public static class Animations
{
	public static void FadeIn(View view, uint animationDuration = 250)
	{
		view.Opacity = 0;
		view.FadeTo(1, animationDuration);
		view.Opacity = 1;
	}

	public static void FadeOut(View view, uint animationDuration = 250)
	{
		view.FadeTo(0, animationDuration);
	}
}
