/*
 * Serializable pair of zone and depth indices; Clone copies both from another instance, and
 * ToString formats them as text.
 */
using UnityEngine;

[System.Serializable]
public class MazeDescriptor 
{
	public int zoneIdx;
	public int deepnessIdx;
	
	public MazeDescriptor()
	{}
	
	public void Clone(MazeDescriptor otherDescriptor)
	{
		zoneIdx = otherDescriptor.zoneIdx;
		deepnessIdx = otherDescriptor.deepnessIdx;
	}
	
	public override string ToString ()
	{
		return string.Format ("[zoneIdx={0}, deepnessIdx={1}]", zoneIdx, deepnessIdx);
	}
}
