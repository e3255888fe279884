/*
 * Plain per-stage config record; StageListModel passes its nStageID to each slot.
 */
using System.Collections.Generic;

public class StageCfg
{
	public ushort nStageID;
	public ushort nPrvID;
	public string strStageDesc;
	public List<int> mScoreList;
	public byte nAdviceLevel;
	public ushort nBoosID;
}
