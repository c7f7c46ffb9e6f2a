/*
 * Strategy contract whose single Execute method receives a status string.
 */
using UnityEngine;

public interface IPurchaseCheckAppleStrategy
{
		void Execute(string status);

}
