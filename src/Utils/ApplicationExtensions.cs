/*
 * Opens a URL in an installed Android app when its package is present, and in the browser
 * otherwise. CheckIfPackageExists walks the package manager's installed-package list through the
 * Java bridge, and MakeExternalIntent uses its answer to pick between two URLs. IsAmazonDevice
 * inspects the device model string.
 */
using System;
using UnityEngine;

namespace peldador.Utils 
{
    public static class ApplicationExtensions 
    {
        public static void MakeExternalIntent(string packageIdentifier, string externalUrlCall, string fallbackBrowserUrl) 
        {
            if(ApplicationExtensions.CheckIfPackageExists(packageIdentifier)) 
                ApplicationExtensions.OpenURL(externalUrlCall);
            else 
                ApplicationExtensions.OpenURL(fallbackBrowserUrl);
            
        }

        public static bool CheckIfPackageExists(string packageIdentifier) 
        {
            // Reaches the current Android activity through the Unity player class, then asks its
            // package manager for every installed package.
            AndroidJavaClass playerClass = new AndroidJavaClass(Constants.UNITY_3D_PACKAGE_IDENTIFIER);
            AndroidJavaObject currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            // A flags value of 0 asks for the list with no extra package details.
            AndroidJavaObject installedPackagesList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
            int size = installedPackagesList.Call<int>("size");

            for(int i = 0; i < size; i++) 
            {
                AndroidJavaObject package = installedPackagesList.Call<AndroidJavaObject>("get", i);
                string name = package.Get<string>("packageName");
                // CompareTo compares using the current culture, and a zero result means the names
                // are equal. The loop stops at the first match.
                if(name.CompareTo(packageIdentifier) == 0) 
                    return true;              
            }
            return false;
        }

        public static bool IsAmazonDevice() 
        {
            // Upper-casing first makes the substring test ignore case in the model name.
            return SystemInfo.deviceModel.ToUpper().Contains(Constants.AMAZON_IDENTIFIER_STRING);
        }

        private static void OpenURL(String url)
        {
            Application.OpenURL(url);
        }

    }
}
