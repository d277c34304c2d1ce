/*
 * Plain record pairing a bullet level with its damage.
 */
using UnityEngine;

public class BulletInfo 
{
    public  int     level;
    public  float   fDamage;
}
