/*
 * Provides the static InitCommunication hook that FlashBinding calls from Start; its body is
 * empty.
 */
using UnityEngine;

[NotRenamed]
[NotConverted]
public class BrowserCommunicator 
{
	[NotRenamed]
	public static void InitCommunication() {
	}
}
