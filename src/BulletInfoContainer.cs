/*
 * Maps bullet levels to BulletInfo entries. AddBulletInfo ignores null, keys each entry by its
 * level and throws on a repeated level. Lookup returns null for a level that was never added.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletInfoContainer 
{
    private     Dictionary<int, BulletInfo> bulletInfoList   =   null;

    public BulletInfoContainer()
    {
        bulletInfoList  =   new Dictionary<int,BulletInfo>();
    }

    //    AfQ ź.
    public BulletInfo GetBulletInfoByLevelIndex(int levelIndex)
    {
        BulletInfo bulletInfo   =   null;

        //  Afs ćěâ Độ nullưđ˛.
        bulletInfoList.TryGetValue(levelIndex, out bulletInfo);

        return  bulletInfo;
    }

    public void AddBulletInfo(BulletInfo bulletInfo)
    {
        if( bulletInfo == null )
        {
            return;
        }

        bulletInfoList.Add(bulletInfo.level, bulletInfo);
    }

}
