/*
 * Shows three bead icons for a collected count: a count of 0 resets all three sprites and disables
 * their tweens, while 1 to 3 lights only the bead at that position and replays its tween, so
 * earlier beads keep their current sprite. Counts outside 0 to 3 change nothing; the public
 * PlayComplete methods switch a single bead to a third sprite.
 */
using UnityEngine;

public class RoadPriseCollect : MonoBehaviour
{
	//管理这三个珠子
	public UISprite m_prise1;
	public UISprite m_prise2;
	public UISprite m_prise3;

	//放置这三个动画
	public UITweener m_prise1Tween;
	public UITweener m_prise2Tween;
	public UITweener m_prise3Tween;

	public void SetPriseCount(int count)
	{
		if (count == 0)
		{
			m_prise1.spriteName = "YX-shitou2";
			m_prise2.spriteName = "YX-shitou2";
			m_prise3.spriteName = "YX-shitou2";

			m_prise1Tween.enabled = false;
			m_prise2Tween.enabled = false;
			m_prise3Tween.enabled = false;
		}
		else if (count == 1)
		{
			Get1();
		}
		else if (count == 2)
		{
			Get2();
		}
		else if (count == 3)
		{
			Get3();
		}
	}
 
	private void Get1()
	{
		m_prise1.spriteName = "YX-shitou3";
		m_prise1Tween.enabled = true;
		// Reset before Play makes a repeat count replay the tween from its start.
		m_prise1Tween.Reset();
		m_prise1Tween.Play();
	}

	private void Get2()
	{
		m_prise2.spriteName = "YX-shitou3";
		m_prise2Tween.enabled = true;
		m_prise2Tween.Reset();
		m_prise2Tween.Play();
	}

	private void Get3()
	{
		m_prise3.spriteName = "YX-shitou3";
		m_prise3Tween.enabled = true;
		m_prise3Tween.Reset();
		m_prise3Tween.Play();
	}

	public void Prise1PlayComplete()
	{
		m_prise1.spriteName = "YX-shitou";
	}
	public void Prise2PlayComplete()
	{
		m_prise2.spriteName = "YX-shitou";
	}
	public void Prise3PlayComplete()
	{
		m_prise3.spriteName = "YX-shitou";
	}
}
