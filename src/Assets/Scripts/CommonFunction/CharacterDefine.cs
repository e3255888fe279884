/*
 * Action, character-kind and appearance-slot enums, all uint and numbered from zero.
 * CharacterElement.MAX is 9, which equals the slot count.
 */
using UnityEngine;

    public enum CharacterAction : uint
    {
        MOVE_DESTINATION = 0,
        MOVE_DIRECTION,
        TRUN_LEFT_WAY,
        TRUN_RIGHT_WAY,
        JUMP,
        ROLL,
    };

    public enum CharacterType : uint
    {
        CHARACTER = 0,
        PLAYER,
        MASTER,
        ROBOT,
    };

    public enum CharacterElement : uint
    {
        CLOTH = 0,
        TROUSERS,
        HAIR,
        FACE,
        SUIT,
        WING,
        TAIL,
        WEAPON,
        SPRITE,
        MAX,
    };
