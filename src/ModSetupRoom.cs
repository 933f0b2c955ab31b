/*
 * Copies the settings of the KMSetupRoom on the same object into this room's own setup fields.
 * CopySettingsFromProxy adds a Selectable with 20 child slots in rows of 5. It builds holdable
 * spawn points from the proxy's objects using fixed positions and rotations, and it takes the
 * prefabs from ModManager's defaults rather than from the proxy. UpdateQualityLevel chooses
 * between ModManager's mod quality level and the platform's original level, based on the proxy's
 * flag.
 */
using System.Collections.Generic;
using Assets.Scripts.Platform;
using UnityEngine;

public class ModSetupRoom : SetupRoom
{
    public ModSetupRoom() { }
    public void CopySettingsFromProxy()
    {
        // The proxy is looked up on this same GameObject, and the spawn points and camera settings
        // below are read from it.
        KMSetupRoom proxy = this.GetComponent<KMSetupRoom>();

        Selectable sel = gameObject.AddComponent<Selectable>();
        sel.Children = new Selectable[20];
        sel.ChildRowLength = 5;

        BombBinderSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(proxy.BombBinderSpawn.gameObject, new Vector3(0.30528f, 1.255f, -1.22f), Quaternion.Euler(13.5f, 0, 0), 2, 2, 2);
        DossierSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(proxy.DossierSpawn.gameObject, new Vector3(0.305f, 1.265f, -1.22f), Quaternion.Euler(13.5f, 39.6f, 0), 3, 4, 2);
        FreeplayDeviceSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(proxy.FreeplayDeviceSpawn.gameObject, new Vector3(0.305f, 1.265f, -1.226f), Quaternion.Euler(13.6f, 315, 0), 1, 0, 2);

        ModManagerHoldableSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(proxy.ModManagerHoldableSpawn.gameObject, new Vector3(0.305f, 1.255f, -1.226677f), Quaternion.Euler(13.5f, 24.294f, 0), 4, 3, 2);

        PlayerSpawnPosition = proxy.PlayerSpawnPosition;
        FreeplayDevicePrefab = ModManager.Instance.ModDefaultPrefabs.FreeplayDevicePrefab;
        BombBinderPrefab = ModManager.Instance.ModDefaultPrefabs.BombBinderPrefab;

        DossierMenuPrefab = ModManager.Instance.ModDefaultPrefabs.DossierPrefab;
        ModManagerHoldablePrefab = ModManager.Instance.ModDefaultPrefabs.ModManagerHoldablePrefab;

        CameraAnimator = proxy.CameraAnimator;
        HoldableSpawnPoints = new List<HoldableSpawnPoint>();
        foreach (KMHoldableSpawnPoint kmPoint in proxy.HoldableSpawnPoints)
        {
            // Each extra spawn point reuses the same fixed pose; only its last two arguments come
            // from the proxy point's SelectableIndexX and SelectableIndexY.
            HoldableSpawnPoints.Add(HoldableSpawnPoint.CreateHoldableSpawnPoint(kmPoint.gameObject, new Vector3(0.30528f, 1.255f, -1.22f), Quaternion.Euler(13.5f, 0, 0), 2, kmPoint.SelectableIndexX, kmPoint.SelectableIndexY));
        }
    }

    protected override void UpdateQualityLevel()
    {
        // The flag is read from the proxy on every call, so it follows the component's current
        // setting.
        if (GetComponent<KMSetupRoom>().UseModQualitySettings)
        {
            QualitySettings.SetQualityLevel(ModManager.MOD_QUALITY_INDEX);
        }
        else
        {
            // revert to default
            QualitySettings.SetQualityLevel(AbstractPlatformUtil.Instance.OriginalQualityLevel);
        }
    }
}
