/*
 * Loads assets from Resources only while the application is playing. The path is built from an
 * optional folder and a file name that defaults to the type name.
 */
using System;
using System.IO;
using UnityEngine;

namespace peldador.Utils
{
	public static class ResourceLoader
		{
		public enum ResourceExtension
		{
			Prefab,
			Asset
		}

		public static T Load<T> (string path, ResourceExtension extension = ResourceExtension.Asset) where T : UnityEngine.Object
		{
				return Load<T> (path, typeof(T).Name, ResourceExtension.Asset);
		} 
		
		public static T Load<T> (string path, string fileName, ResourceExtension extension = ResourceExtension.Asset) where T : UnityEngine.Object
		{
			if (!Application.isPlaying) {
				// In edit mode this returns null without attempting a load.
				return null;
			}
			
			string filePath = fileName ;
			
			// A null or empty folder loads the bare file name from the Resources root. Otherwise
			// Path.Combine joins the two and ToResourcesFilePath converts the result.
			if (path != null && !path.Equals (string.Empty)) {
				filePath = System.IO.Path.Combine (path, filePath).ToResourcesFilePath ();
			}
	
			return Resources.Load<T> (filePath);
		}
	}
}
