/*
 * Loads permission entries from an XML document, checks each one against the current grant state,
 * and requests the ungranted ones. The list lives in a static property and is reached through a
 * static instance, so a constructor call and then GrantPermissionByXml must come before the other
 * static methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace PermissionLibrary
{
    public class ELPermission
    {
        #region PROPERTIES
        /// <summary>
        /// Null until GrantPermissionByXml assigns it.
        /// </summary>
        public static List<CPermissionItem> pxlPermissions { get; set; }
        #endregion
        #region CTOR
        public Context pContext { get; set; }
        public static ELPermission pInstance { get; set; } = null;
        public ELPermission()
        {
            // Each new instance replaces the shared one that the static methods use.
            pInstance = this;
        }
        #endregion

        #region STATIC METHOD
        public static void GrantPermissionByXml(Context context, XmlDocument doc)
        {
            List<CPermissionItem> xlPermissions = pInstance.ParsePermissionXml(doc);
            foreach (var item in xlPermissions)
            {
                var result = pInstance.CheckPermission(context, item.psPermission);
                item.pbIsGranted = (result == Android.Content.PM.Permission.Granted);
            }
            // The list is assigned only after every item has been checked.
            pxlPermissions = xlPermissions;
        }
        /// <summary>
        /// Uses the first entry of the given type. If there is none, the out item is null and the
        /// result is false. A denied check leaves pbIsGranted unchanged.
        /// </summary>
        public static bool CheckPermissionAndShowDialog(Activity activity, CPermissionItem.EELPermissionType permissionType, out CPermissionItem checkPermItem)
        {
            checkPermItem = pxlPermissions.Where(p => p.pePermissionType == permissionType).FirstOrDefault();
            if (checkPermItem != null)
            {
                var result = pInstance.CheckPermission(activity, checkPermItem.psPermission);
                if (result == Android.Content.PM.Permission.Granted)
                {
                    checkPermItem.pbIsGranted = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        public static void ShowPermissionDialog(Activity activity, CPermissionItem checkPermItem)
        {
            var requestArray = new string[] { checkPermItem.psPermission };
            // The enum value becomes the request code, so a CAMERA request uses 1.
            ActivityCompat.RequestPermissions(activity, requestArray, (int)checkPermItem.pePermissionType);
        }
        /// <summary>
        /// True only when an entry of this type exists and is mandatory; the current grant state is
        /// not checked.
        /// </summary>
        public static bool CheckPermissionForMandatory(CPermissionItem.EELPermissionType eELPermissionType)
        {
            var permItem = pxlPermissions.Where(p => p.pePermissionType == eELPermissionType).FirstOrDefault();
            if (permItem != null && permItem.pbIsMandatory)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Requests every ungranted entry in one call, whether mandatory or not. Returns true only
        /// when nothing is left to request.
        /// </summary>
        public static bool CheckAllPermissionAndShowDialog(Activity activity)
        {
            var result = false;
            var mandatoryList = new List<string>();
            foreach (var item in pxlPermissions)
            {
                var hasPermission = pInstance.CheckPermission(activity, item.psPermission);
                if (hasPermission == Android.Content.PM.Permission.Granted)
                {
                    item.pbIsGranted = true;
                }
                else
                {
                    mandatoryList.Add(item.psPermission);
                }
            }
            if (mandatoryList.Count > 0)
            {
                ActivityCompat.RequestPermissions(activity, mandatoryList.ToArray(), 0);
            }
            else
            {
                result = true;
            }
            return result;
        }
        #endregion
        #region PRIVATE METHOD
        /// <summary>
        /// Expects a root "permissions" with "permission" children, for example name="Camera"
        /// android="android.permission.CAMERA" type="1" mandatory="True", which becomes a mandatory
        /// CAMERA entry. A missing attribute throws on the null lookup, and a non-numeric type
        /// throws in int.Parse.
        /// </summary>
        List<CPermissionItem> ParsePermissionXml(XmlDocument doc)
        {
            List<CPermissionItem> xlPermissions = new List<CPermissionItem>();
            foreach (XmlNode xnAuthorisation in doc.SelectNodes("permissions/permission"))
            {
                var item = new CPermissionItem();
                item.psPermissionName = xnAuthorisation.Attributes["name"].Value.ToString();
                item.psPermission = xnAuthorisation.Attributes["android"].Value.ToString();
                item.pePermissionType = (CPermissionItem.EELPermissionType)int.Parse(xnAuthorisation.Attributes["type"].Value.ToString());
                // Any casing of "true" counts as mandatory.
                item.pbIsMandatory = (xnAuthorisation.Attributes["mandatory"].InnerText.ToString().ToLower() == "true");
                xlPermissions.Add(item);
            }
            return xlPermissions;
        }
        Android.Content.PM.Permission CheckPermission(Context content, string permisson)
        {
            return ContextCompat.CheckSelfPermission(content, permisson);
        }
        #endregion
    }
}
