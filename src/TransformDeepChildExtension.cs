/*
 * Finds a descendant by name at any depth. Direct children are checked first through
 * Transform.Find, then each child's subtree is searched in order; the first match is returned, or
 * null when none exists.
 */
using UnityEngine;

public static class TransformDeepChildExtension
{
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public static Transform FindDeepChild(this Transform aParent, string aName) 
	{
		Transform result = aParent.Find(aName);

		if (result != null)
		{
			return result;
		}
	
		foreach(Transform child in aParent) 
		{
			result = child.FindDeepChild(aName);
		
			if (result != null)
			{
				return result;
			}
		}	
		return null;
	}
}
