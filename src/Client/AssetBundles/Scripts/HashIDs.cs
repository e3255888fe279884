/*
 * Computes Animator parameter hashes once in Awake and exposes them as public int fields, so
 * callers can pass integer IDs to the Animator instead of strings. The single instance is made by
 * the static field initializer through KernelManager, not on demand. Every field stays 0 until
 * Awake has run. Each hash depends only on its string, so that string must match the parameter
 * name in the animator controller exactly, including case.
 */
using UnityEngine;


public class HashIDs : MonoBehaviour {

	//  表情
	public int EmotionInt;
	/// <summary>
	/// A separate parameter from the Emotion integer, so the two hash to different IDs.
	/// </summary>
	public int EmotionTrigger;
	public int Attack1Bool;
	public int Attack2Bool;
	public int DownAttackBool;
    public int Dead1Bool;
    public int Dead2Bool;
    /// <summary>
    /// Hashes "CrashSingle", with the words in the opposite order to the field name.
    /// </summary>
    public int SingleCrashBool;
    public int JumpBool;
    public int DownBool;
    public int LeftBool;
    public int RightBool;
    /// <summary>
    /// Together with DownStageFloat, one of the two fields named as float parameters.
    /// </summary>
    public int SpeedFloat;
    public int DownStageFloat;
    public int BoomBool;
	/// <summary>
	/// Three numbered parameters, each with its own hash.
	/// </summary>
	public int ChangeClothBool1;
	public int ChangeClothBool2;
	public int ChangeClothBool3;
    public int CrashTrainBool;
    public int Rest1Bool;
    public int Rest2Bool;
    public int WinBool;
    public int LoseBool;
	public int ChooseSexBool;
    public int Hit1Bool;
    public int Hit2Bool;
    public int Hit3Bool;
    public int DieBool;
    public int KillBossBool;   // 攻击BOSS动画
    public int StandBool;
	public int Spirit1AttackBool;  // 精灵攻击动画
    public int GuideRunTogetherPlayerBool;
    public int GuideRunTogetherNpcBool;
	public int GuideOnTheCarPlayerBool;
	public int GuideOnTheCarNpcBool;
	public int GuideFollowMeBool;	//引导界面 跟着我
	public int GuideRunToBossBool;	//跑向BOSS怪物
    public int GuideFollowBool;    //跟随

    public int TanHuangTiaoBool;
    public int PlaneFlyTrigger;   // 飞机飞动画
    public int DownTrigger;    //下降 下落主题
    public int MoTuoTrigger;   // 摩托变身动画
	public int JumpLeftBool;
	public int JumpRightBool;
	public int AttackBool;      // 123 连击
	public int HitBool;
	public int HurtBool;       // 受到攻击
	public int DeadBool;       // 死亡
	public int SkillBool;      // 技能
    public int ShowBool;       // 显示
    public int Stand1Bool;     // 休息 站立

    /// <summary>
    /// Runs before the first use of any static member, so the first Instance() call already finds
    /// the component.
    /// </summary>
    private static HashIDs s_Instance = KernelManager.Instance().AddKernel<HashIDs>();

	// 单例
	public static HashIDs Instance() {
	
		// Returns the stored instance without any check or creation.
		return s_Instance;
	}

	// Use this for initialization
	private void Awake () 
    {
		//表情
		EmotionInt = Animator.StringToHash("Emotion");
		EmotionTrigger = Animator.StringToHash("EmotionTrigger");
		Attack1Bool = Animator.StringToHash ("Attack1");
		Attack2Bool = Animator.StringToHash ("Attack2");
		DownAttackBool = Animator.StringToHash ("DownAttack");
        Dead1Bool = Animator.StringToHash("Dead1");
        Dead2Bool = Animator.StringToHash("Dead2");
        SingleCrashBool = Animator.StringToHash("CrashSingle");
        JumpBool = Animator.StringToHash("Jump");
        DownBool = Animator.StringToHash("Down");
        LeftBool = Animator.StringToHash("Left");
        RightBool = Animator.StringToHash("Right");
        SpeedFloat = Animator.StringToHash("Speed");
        DownStageFloat = Animator.StringToHash("DownStage");
        BoomBool = Animator.StringToHash("Boom");
		ChangeClothBool1 = Animator.StringToHash("ChangeCloth1");
		ChangeClothBool2 = Animator.StringToHash("ChangeCloth2");
		ChangeClothBool3 = Animator.StringToHash("ChangeCloth3");
        CrashTrainBool = Animator.StringToHash("CrashTrain");
		ChooseSexBool = Animator.StringToHash("ChooseSex");
        WinBool = Animator.StringToHash("Win");
        LoseBool = Animator.StringToHash("Lose");
        Rest1Bool = Animator.StringToHash("Rest1");
        Rest2Bool = Animator.StringToHash("Rest2");
        KillBossBool = Animator.StringToHash("KillBoss");
        StandBool = Animator.StringToHash("Stand");
		Spirit1AttackBool = Animator.StringToHash ("Spirit1Attack");
        GuideRunTogetherPlayerBool = Animator.StringToHash("GuideRunTogetherPlayer");
        GuideRunTogetherNpcBool = Animator.StringToHash("GuideRunTogetherNpc");
		GuideOnTheCarPlayerBool = Animator.StringToHash("GuideOnTheCarPlayer");
		GuideOnTheCarNpcBool = Animator.StringToHash("GuideOnTheCarNpc");
		GuideFollowMeBool = Animator.StringToHash("GuideFollowMe");
		GuideRunToBossBool = Animator.StringToHash("GuideRunToBoss");
        GuideFollowBool = Animator.StringToHash("GuideFollow");

        TanHuangTiaoBool = Animator.StringToHash("TanHuangTiao");
        // Unlike most entries, the parameter name itself ends in "Trigger", and the string
        // includes that ending.
        PlaneFlyTrigger = Animator.StringToHash("PlaneFlyTrigger");
        DownTrigger = Animator.StringToHash("DownTrigger");
        MoTuoTrigger = Animator.StringToHash("MoTuoTrigger");


		// Hit1 to Hit3 and Die are separate parameters from the unnumbered Hit, Dead, Dead1 and
		// Dead2 hashed elsewhere.
		Hit1Bool =Animator.StringToHash("Hit1");
		Hit2Bool = Animator.StringToHash("Hit2");
		Hit3Bool = Animator.StringToHash("Hit3");
		DieBool = Animator.StringToHash("Die");


		JumpLeftBool = Animator.StringToHash ("JumpLeft");
		JumpRightBool = Animator.StringToHash ("JumpRight");
		// "Attack" is distinct from "Attack1" and "Attack2", so all three have different IDs.
		AttackBool = Animator.StringToHash ("Attack");
		HitBool = Animator.StringToHash ("Hit");
		HurtBool = Animator.StringToHash ("Hurt");
		DeadBool = Animator.StringToHash ("Dead");
		SkillBool = Animator.StringToHash ("Skill");
		ShowBool = Animator.StringToHash ("Show");
        // "Stand1" hashes differently from "Stand", which is assigned above.
        Stand1Bool = Animator.StringToHash("Stand1");
    }
}
