/*
 * Binds a list of chat-style messages to a list view. Each message gets an incoming or outgoing
 * row layout, filled with its creation date and either its text or a photo thumbnail. GetView
 * builds each row from the adapter's item, while FillRow handles rows that already have data
 * attached; both end in the static FillListViewItem. The constructor stores the adapter, its list
 * view and a message list in static fields, so FillListViewItem loads thumbnails through the most
 * recently created adapter. Photos are read from external storage by their GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Widget;
using Android.Content;
using GUILayer;
using Android.Graphics;
using System.IO;
using Android.Util;
using AndroidX.ViewPager.Widget;
using Android.Views;
using DatabaseLib;

namespace CoreForms
{
    public class MessageAdapter : PIDataAdapter
    {
        public MessageAdapter(PIListView listView) : base(listView, "messages_incoming")
        {
            _pxlMessages = new List<CMessage>();
            _listView = listView;
            _pMessageAdapter = this;
            inflater = Android.Views.LayoutInflater.From(Context);
        }
        /// <summary>
        /// Static, so it is shared by all instances and replaced by each new adapter.
        /// </summary>
        public static MessageAdapter _pMessageAdapter;

        /// <summary>
        /// Only FillRow adds to this list; GetView does not.
        /// </summary>
        public static List<CMessage> _pxlMessages;

        public static PIListView _listView;
        private LayoutInflater inflater;

        public override void FillRow(int i4Position, PIListViewItem row)
        {

            // Rows without data are left untouched. Data that is not a CMessageListViewItem makes
            // the cast below throw.
            if (row.pData != null)
            {

                
                    CMessage xMessage = ((CMessageListViewItem)row.pData).pMessage;
                    if (xMessage != null)
                    {
                        // Every filled row appends to the list, so a row filled twice appears
                        // twice.
                        _pxlMessages.Add(xMessage);
                        FillListViewItem(row, xMessage);
                    }
               
            }
        }


        public override Android.Views.View GetView(int i4Position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            var view = convertView;

            // The row's message is the adapter's item at this position.
            var item = ((CMessageListViewItem)GetItem(i4Position)).pMessage;

            // A null message returns convertView unchanged, which can itself be null. Otherwise a
            // fresh view is always inflated and convertView is not reused.
            if (item != null)
            {
                
                // Any type other than Incomming, including both outgoing kinds, uses the outgoing
                // layout.
                if (item.peMessageType == EMessageType.Incomming)
                    view = inflater.Inflate(PIResources.GetLayoutResource("messages_incoming"), null);
                else
                    view = inflater.Inflate(PIResources.GetLayoutResource("messages_outgoing"), null);

                // Even positions (0, 2, 4) get light gray and odd positions get white, which gives
                // alternating stripes.
                if (i4Position % 2 == 0)
                {
                    view.SetBackgroundColor(Android.Graphics.Color.LightGray);
                }
                else
                {
                    view.SetBackgroundColor(Android.Graphics.Color.White);
                }

                // The new row gets the message's date, text or photo.
                PIListViewItem row = PIControl.FromView<PIListViewItem>(pParentListView.pForm, view);
                // FillListViewItem fills only rows marked as new, so this flag must be set first.
                row.pbNew = true;
                FillListViewItem(row, item);
            }

            return view;
        }

        public void SetImageThumbnailResource(ImageView image, string imageSource)
        {
            // The file is expected at MobileTrackPics/Image_<guid>.jpg on external storage. If it
            // is missing or cannot be decoded, DecodeFile returns null and the image view keeps
            // whatever it showed before.
            var dir = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");
            Java.IO.File file = new Java.IO.File(dir, $"Image_{imageSource}.jpg");
            Bitmap bitmp;
            BitmapFactory.Options options = new BitmapFactory.Options();
            // Decodes at a quarter of each dimension, so a 4000 x 3000 photo becomes 1000 x 750,
            // about one sixteenth of the pixels.
            options.InSampleSize = 4;
            options.InJustDecodeBounds = false;
            options.InPurgeable = true;
            options.InInputShareable = true;
            options.InPreferredConfig = Bitmap.Config.Argb8888;
            bitmp = BitmapFactory.DecodeFile(file.AbsolutePath,options);
            file.Dispose();
            if (bitmp == null)
                return;
            // The thumbnail is shown rotated by 90 degrees.
            var myBitmapDrawable = new Android.Graphics.Drawables.BitmapDrawable(PIImage.rotate(bitmp, 90));
            image.SetImageDrawable(myBitmapDrawable);
            bitmp.Recycle();
        }

        public static void FillListViewItem(PIListViewItem lvi, CMessage Message)
        {
            // Rows not marked as new, and null messages, are left as they are.
            if (lvi.pbNew)
            {

                if (Message != null)
                {

                    if (Message.peMessageType == EMessageType.Incomming)
                    {
                        var date = lvi.GetControl<PILabel>("lblDate");
                        date.pText = Message.pxtCreationDate.ToString("dd.MM.yyyy HH:mm");
                        var message = lvi.GetControl<PILabel>("lblMessage");
                        message.pText = Message.psMsgText;
                    }
                    else
                    {
                        var date = lvi.GetControl<PILabel>("lblDate");
                        date.pText = Message.pxtCreationDate.ToString("dd.MM.yyyy HH:mm");
                        var picture = lvi.GetControl<PIImage>("imgPhoto");
                        var message = lvi.GetControl<PILabel>("lblMessage");

                        // Photo messages hide the text label and show the thumbnail. Other
                        // outgoing messages show the text and hide the image, so a row never shows
                        // both.
                        if (Message.peMessageType == EMessageType.OutgoingWithPhoto)
                        {
                            message.pbVisible = false;
                            picture.pbVisible = true;

                            // Goes through the static adapter reference, so a MessageAdapter must
                            // have been constructed before a photo row is filled.
                            _pMessageAdapter.SetImageThumbnailResource(picture.pImageView, Message.psPhotoGuid);
                        }
                        else
                        {
                            message.pbVisible = true;
                            picture.pbVisible = false;

                            message.pText = Message.psMsgText;
                        }
                    }

                }

            }
        }
        public static string GetRes(string res)
        {
            return new PIResourceStrings().GetStringResource(res);
        }
    }

    /// <summary>
    /// Row data that pairs a list item with its message. Both FillRow and GetView cast item data to
    /// this type.
    /// </summary>
    class CMessageListViewItem : PIListViewItemData
    {
        public CMessageListViewItem(CMessage Message)
        {
            pMessage = Message;
        }
        public CMessage pMessage { get; set; }
    }
}
