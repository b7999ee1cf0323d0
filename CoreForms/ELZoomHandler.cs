/*
 * Zoom handler for a touchable view that forwards each zoom level change to one registered
 * listener. It counts as prepared only once that listener has been set.
 */
using System;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;
using GUILayer;
using Android.OS;

namespace CoreForms
{
	public class ELZoomHandler : AbstractZoomHandler
	{
		private ELZoomHandler.IZoomHandlerListener zoomHandlerListener;

		public ELZoomHandler (View touchableView) : base (touchableView)
		{
		}

		public override bool isPrepared()
		{
			return zoomHandlerListener != null;
		}

		public override void notifyZoomChanged(int zoom)
		{
			// A listener must be set before this is called; isPrepared reports whether one is.
			zoomHandlerListener.onZoomChanged(zoom);
		}

		public void setZoomHandlerListener(ELZoomHandler.IZoomHandlerListener zoomHandlerListener)
		{
			this.zoomHandlerListener = zoomHandlerListener;
		}

		public interface IZoomHandlerListener
		{
			void onZoomChanged(int newZoom);
		}
	}
}
