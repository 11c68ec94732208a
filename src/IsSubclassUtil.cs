/*
 * Static wrapper over Type.IsSubclassOf: true only when a derives from b, not when a is b itself.
 */
using UnityEngine;
using System;

public class IsSubclassUtil
{
	//-------------------	
    public IsSubclassUtil()
    {
    }

    //-------------------	
    public static bool IsSubclassOf(Type a, Type b)
    {
        return a.IsSubclassOf(b);
    }
}
