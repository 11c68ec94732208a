/*
 * Static helper comparing two Type references for exact identity.
 */
using UnityEngine;
using System;

public class TypeEqualsUtil
{
	//-------------------	
	public TypeEqualsUtil()
	{
	}
	
	//-------------------	
	public static bool Equals(Type a, Type b)
	{
		return a == b;
	}
}
