/*
 * Joins an exit portal of one room to the entry portal of another and registers itself on both, so
 * either portal can find the one across. SetInfos copies a portal's zone data and recolors the
 * bridge meshes.
 */
using UnityEngine;

public class Bridge : MonoBehaviour {
	
	public MazeDescriptor mazeInfos;
	public MeshRenderer[] allMesh;
	
	public Transform posOut;
	public Collider colOverlap;
	
	public Portal portalLink_in;
	public Portal portalLink_out;
	
	public Portal GetOtherSide(Portal portalFrom) {
		
		// Any portal other than portalLink_in, including one not linked here, maps to
		// portalLink_in.
		if (portalFrom == portalLink_in) {
			return portalLink_out;
		} else {
			return portalLink_in;
		}
		
	}
	
	public void SetInfos(Portal portalFrom) {
		mazeInfos.Clone(portalFrom.mazeInfos);
		foreach (MeshRenderer myMesh in allMesh) {
			World.Instance.SetZoneMaterial(myMesh,World.PieceStyle.Bridge,mazeInfos);
		}
	}
	
	public void Init(Portal portalBefore, Room roomLinkTo)
	{
		portalBefore.bridgeLink=this;
		portalLink_in=portalBefore;
		portalLink_out=roomLinkTo.actualPortal_in;
		roomLinkTo.actualPortal_in.bridgeLink=this;
	}
	
}
