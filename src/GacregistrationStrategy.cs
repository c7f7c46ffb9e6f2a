/*
 * Strategy contract: an implementation acts on one GacListEntity through Execute.
 */
using UnityEngine;

public interface GacregistrationStrategy
{
	void Execute(GacListEntity GacExec);
}
