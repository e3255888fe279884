/*
 * Extends the base camera for PVE play. When the game state becomes STARTSHOW, it jumps the camera
 * along z to m_rc's z plus the PVE weapon manager's distance and hides m_CameraObj. In the
 * PVETIMEOUT state it calls followState every frame while m_state is MainState.Normal.
 */
using UnityEngine;

public class PVEGameCamera : BaseCameraManager
{


    protected override void onGameStateChange(GameState gameState)
    {
        base.onGameStateChange(gameState);

        if (gameState == GameState.STARTSHOW)
        {
            MoveSkyToBossCloseMainCamera();
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_rc == null)
        {
            return;
        }
        if (m_GameState == GameState.PVETIMEOUT)
        {
            if (m_state == MainState.Normal)
            {
                followState();
            }
        }
    }

    public void MoveSkyToBossCloseMainCamera()
    {
        // Only z changes; x and y keep the camera's current values.
        m_pos = this.transform.position;

        float pDistance = m_rc.transform.position.z + PVEWeaponManager.Instance().GetDistance();

        m_pos.z = pDistance;
        this.transform.position = m_pos;

        m_CameraObj.SetActive(false);
    }
}
