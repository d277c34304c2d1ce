/*
 * Defines seven request names as string constants, each value equal to its field name.
 */
using UnityEngine;
using SimpleJson;

public class AliceReuqestNames {
	public const string 
		Login = "Login",
		BuyRequest = "BuyRequest",
		SyncRequest = "SyncRequest",
		SendCake = "SendCake",
		ReceiveMail = "ReceiveMail",
		DeleteMail = "DeleteMail",
		AliveCheck = "AliveCheck";
}
