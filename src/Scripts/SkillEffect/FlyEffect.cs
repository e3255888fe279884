/*
 * Flies an effect from a point on screen towards a target. A singleton kernel instantiates the
 * configured prefab, places it from the start point's viewport position, and gives iTween a path
 * of jittered points. When the move ends, iTween calls OnSoulFetch on this kernel, which raises
 * onSoulFetchEvent only while IsSoulFetch is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyEffect : MonoBehaviour
{
    public delegate void SoulFetchEvent();
    public event SoulFetchEvent onSoulFetchEvent;

    public bool IsSoulFetch = false;
    public float m_fPointDeviation = 0.1f;
    /// <summary>
    /// Counts every path point, start and end included, so there are m_iPointCount - 2 jittered
    /// interior points.
    /// </summary>
    public int m_iPointCount = 6;
    public iTween.EaseType m_easeType = iTween.EaseType.easeInCubic;
    public float m_fFlyTime = 1.0f;

    private static FlyEffect s_Instance = null;

    public static FlyEffect Instance()
    {
        if( s_Instance == null )
        {
            s_Instance = KernelManager.Instance().AddKernel<FlyEffect>();
        }
        return s_Instance;
    }

    void Start()
    {
        EffectConfigLoader.Instance();
    }

    public void NewEffect( uint nEffectID, Vector3 start, Vector3 end )
    {
        StartCoroutine( CreateEffect( nEffectID, start, end ) );
    }

    IEnumerator CreateEffect( uint nEffectID, Vector3 start, Vector3 end )
    {
        EffectConfig config = EffectConfigLoader.Instance().GetEffectConfig( nEffectID );
        if( config == null )
        {
            yield break;
        }

        GameObject obj = GameObject.Instantiate( config.obj ) as GameObject;
        if( obj == null )
        {
            yield break;
        }

        if( Camera.main == null )
        {
            yield break;
        }
        // The start becomes viewport coordinates centred on zero: a point at the screen centre
        // maps to (0.5, 0.5) and then to (0, 0), and the corners map to ±0.5. The end only has its
        // z cleared, so it is expected in that same space.
        start = Camera.main.WorldToViewportPoint( start );
        start.z = 0.0f;
        start.x -= 0.5f;
        start.y -= 0.5f;

        obj.transform.position = start;

        end.z = 0.0f;
        Vector3[] path = GenerateRandomPath( start, end );

        // oncomplete names a method that iTween invokes on oncompletetarget, this kernel's object,
        // once the flight ends.
        iTween.MoveTo( obj, iTween.Hash( "path", path,
                                                                    "time", m_fFlyTime,
                                                                    "easetype", m_easeType,
                                                                    "looptype", iTween.LoopType.none,
                                                                    "oncomplete", "OnSoulFetch",
                                                                    "oncompletetarget", gameObject ) );
    }

    public void OnSoulFetch()
    {
        if( !IsSoulFetch )
        {
            return;
        }

        // 灵魂收集动作
        if( onSoulFetchEvent != null )
	        onSoulFetchEvent();
    }

    // 生成运动轨迹点
    private Vector3[] GenerateRandomPath( Vector3 start, Vector3 end )
    {
        // 计算总高度
        float totalHeight = Vector3.Distance( end, start );

        // 起点指向终点的方向
        Vector3 forward = end - start;
        forward.Normalize();

        // 根据方向计算出旋转角度
        Quaternion rotation = Quaternion.FromToRotation( Vector3.up, forward );

        Vector3[] path = new Vector3[m_iPointCount];

        // 计算高度步长
        float heightStep = totalHeight / m_iPointCount;

        // 起点设置为开始位置
        path[0] = start;

        // Example with start (0,0,0), end (0,3,0) and 6 points: the height is 3 and the step 0.5,
        // so interior points sit at heights 0.5 to 2.0 with up to 0.1 of sideways jitter and the
        // last point at 3. Because start and end both have z 0, the rotation turns about the z
        // axis, so the random z offset is overwritten below and only the x jitter remains.
        for( int i = 1; i < m_iPointCount -1; i++ )
        {
            // 在X方向生成随机偏移量,在Z方向生成随机偏移量
            float z = UnityEngine.Random.Range( -m_fPointDeviation, m_fPointDeviation );
            float x = UnityEngine.Random.Range( -m_fPointDeviation, m_fPointDeviation );

            // Y方向沿着朝向上射线的方向生成点，每一个点的高度，使用步长乘当前索引
            float height = heightStep * i;

            // 计算出点位置
            path[i] = new Vector3( x, height, z );

            // 确定好路径点需要使用方向计算出来的偏转角度进行偏转
            path[i] = rotation * path[i];

            // 需要将每一个点的位置偏移到起点的位置
            path[i] += start;

            // Z与起点保持一致
            path[i].z = start.z;
        }

        // 最后一个点的位置应该在终点
        path[m_iPointCount - 1] = new Vector3( 0.0f, totalHeight, 0.0f );
        path[m_iPointCount - 1] = rotation * path[m_iPointCount - 1];
        path[m_iPointCount - 1] += start;
        path[m_iPointCount - 1].z = start.z;

        return path;
    }
}
