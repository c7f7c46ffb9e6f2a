/*
 * Strategy contract; an implementation handles a status string passed to Execute.
 */
using UnityEngine;

public interface IPurchaseCheckGoogleStrategy
{
		void Execute(string status);

}
