/*
 * Wraps an Android ViewGroup and lists its direct children as PIControl wrappers built through
 * PIControl.FromView.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using System.Collections.Generic;
using Android.Widget;
using Android.Runtime;
using Android.Content.Res;
using Android.Text;
using Android.App;
using AndroidX.ViewPager.Widget;
using ELGeoLocationLib;
using ThreadInterface;

namespace GUILayer
{
    public class PIContainer : PIControl
    {
        internal ViewGroup pViewGroup => pView as ViewGroup;

        internal PIContainer(PIForm parent, View v)
            : base(parent, v)
        {

        }
        /// <summary>
        /// Lazily wraps the child at each index while it is enumerated, taking the child type's
        /// default wrapper or its cached one. ChildCount is read again at each step. An
        /// unregistered child type throws partway through the enumeration.
        /// </summary>
        public IEnumerable<PIControl> pControls
        {
            get
            {
                for (int i = 0; i < pViewGroup.ChildCount; i++)
                {
                    yield return FromView<PIControl>(pForm, pViewGroup.GetChildAt(i));
                }
            }
        }
    }
    }
