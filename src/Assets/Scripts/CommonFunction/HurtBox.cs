/*
 * Declares an internal class with no members.
 */
using UnityEngine;

class HurtBox {

}
