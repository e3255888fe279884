/// <summary>
/// A Player whose character type is ROBOT; all other behaviour is inherited.
/// </summary>
public class Robot : Player
{
    public Robot() { }

    public override CharacterType GetCharaterType()
    {
        return CharacterType.ROBOT;
    }
}
