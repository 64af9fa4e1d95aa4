/*
 * Searches for components first among a component's children and then among its parents.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils 
{
    public static class ComponentExtensions 
	{
		public static T GetComponentInAllLevels<T>(this Component component) 
		{
			// GetComponentInChildren also checks the component's own GameObject, so a match there
			// wins before parents are tried.
			T foundComponent = component.GetComponentInChildren<T>();
			if(foundComponent == null) 
			{
				foundComponent = component.GetComponentInParent<T>();
			}
			return foundComponent;
		}

		public static IEnumerable<T> GetComponentsInAllLevels<T>(this Component component) 
		{
			// Lazily yields child matches and then parent matches. Both calls search the
			// component's own GameObject, so its matches appear twice.
			foreach(T searchedComponent in component.GetComponentsInChildren<T>()) 
			{
    			yield return searchedComponent;
			}

			foreach(T searchedComponent in component.GetComponentsInParent<T>()) 
			{
    			yield return searchedComponent;
			}
		}
		
	}
}
