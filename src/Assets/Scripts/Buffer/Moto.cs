/*
 * Effect tagged BUF_MOTO that stores an integer speed change and two character scales. The
 * original scale is zero until SetCharacterOriginalScale is called. The moto scale is 1.5 on each
 * axis until SetCharacterMotoScale replaces it. Both scales are returned exactly as they were
 * stored.
 */
using UnityEngine;

public class Moto : Buffer
{
    int m_iSpeedChange;
    Vector3 m_CharacterOriginalScale = Vector3.zero;
    Vector3 m_CharacterMotoScale = new Vector3(1.5f, 1.5f, 1.5f);

    public int GetSpeedChange()
    {
        return m_iSpeedChange;
    }

    public void SetSpeedChange(int iSpeedChange)
    {
        m_iSpeedChange = iSpeedChange;
    }

    public Vector3 GetCharacterOriginalScale()
    {
        return m_CharacterOriginalScale;
    }

    public void SetCharacterOriginalScale(Vector3 CharacterOriginalScale)
    {
        m_CharacterOriginalScale = CharacterOriginalScale;
    }

    public Vector3 GetCharacterMotoScale()
    {
        return m_CharacterMotoScale;
    }

    public void SetCharacterMotoScale(Vector3 CharacterMotoScale)
    {
        m_CharacterMotoScale = CharacterMotoScale;
    }

    public override BufferType GetBufferType()
    {
        return BufferType.BUF_MOTO;
    }
}
