/*
 * Fluent builder that creates one ELZoomHandler for a view, applies the listener and maximum zoom,
 * and returns that same instance from build.
 */
using Android.Views;
using CoreForms;

namespace CoreForms
{
	public class ELZoomHandlerBuilder
	{
		private ELZoomHandler pZoomHandler;

		public static ELZoomHandlerBuilder forView(View touchableView)
		{
			return new ELZoomHandlerBuilder(touchableView);
		}

		private ELZoomHandlerBuilder(View touchableView)
		{
			pZoomHandler = new ELZoomHandler(touchableView);
		}

		public ELZoomHandlerBuilder setZoomListener(ELZoomHandler.IZoomHandlerListener listener)
		{
			pZoomHandler.setZoomHandlerListener(listener);
			return this;
		}

		public ELZoomHandlerBuilder setMaxZoom(float maxZoom)
		{
			pZoomHandler.SetMaxZoom(maxZoom);
			return this;
		}

		/// <summary>
		/// Each call returns the same handler rather than a new one.
		/// </summary>
		public ELZoomHandler build()
		{
			return pZoomHandler;
		}
	}
}
