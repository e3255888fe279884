/*
 * Camera for race scenes built on BaseCameraManager. When the master's main state changes, it
 * stops the tweens in m_stopArray on Stop or starts a crash-up move on CrashUp. Each frame it
 * chooses a per-state behaviour from the game state combined with the main state. Nothing beyond
 * the base behaviour runs while m_rc is null.
 */
using UnityEngine;

public class RaceGameCamera : BaseCameraManager
{
    protected override void onMasterMainStateChange(MainState state)
    {
        base.onMasterMainStateChange(state);
        if (state == MainState.Stop)
        {
            if (m_rc != null)
            {
                stopTween(m_stopArray);
            }
        }
        else if (state == MainState.CrashUp)
        {
            if (m_rc != null)
            {
                // Starts the move between the crash-up start and target held on m_rc; while GAMING
                // and still in CrashUp, Update then calls CrashUpState every frame.
                CrashUp(m_rc.m_CrashUpStart, m_rc.m_CrashUpTarget);
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_rc == null)
        {
            return;
        }

        if (GameState.GAMING == m_GameState)
        {
            switch (m_state)
            {
                case MainState.CrashUp:
                    {
                        CrashUpState();
                    }
                    break;
            }
        }
        else if (GameState.PASSFINAL == m_GameState)
        {
            switch (m_state)
            {
                case MainState.Final:
                    {
                        followState();
                    }
                    break;
            }
        }
        else if (GameState.ELIMINATION == m_GameState)
            followState();
        else if (GameState.VIEW == m_GameState)
            followState();
    }
}
