/*
 * Adds nothing to CCObject; its type alone sets it apart.
 */
using UnityEngine;

public class CCPlayerSpawnPosition : CCObject
{
}
