/*
 * Implements GacregistrationStrategy; Execute accepts a GacListEntity and does nothing.
 */
using UnityEngine;

public class GacRegistration : MonoBehaviour, GacregistrationStrategy {

	public void Execute(GacListEntity GacExec){
	}
}
