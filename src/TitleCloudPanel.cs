/*
 * Reconciles cloud and local copies of the normal and mew save slots on the title screen. Awake
 * sets up two character preview cameras and listens to a static fetched event. Start authenticates
 * and, on success, requests both slot files; Title also re-requests them whenever its menu page
 * changes. Each fetch result is parsed and paired with the local file of the same name. If the two
 * hashes differ for the slot on the current page, both are previewed side by side. The player's
 * choice is written to persistent storage, and CLOUD_DOWNLOADED is published so listeners can
 * reload.
 */
using UnityEngine;

using UniRx;
using DG.Tweening;

public class TitleCloudPanel : UIPanel
{
    [SerializeField] private Title          titleScript;
    [SerializeField] private CloudInfoPanel cloudInfo;
    [SerializeField] private CloudInfoPanel localInfo;
    [SerializeField] private Camera         cloudRTCamera;
    [SerializeField] private Camera         localRTCamera;
    [SerializeField] private PlayerEquip    cloudPlayerEquip;
    [SerializeField] private PlayerEquip    localPlayerEquip;

    private SaveObject  normalCloudSaveObject;
    private SaveObject  normalLocalSaveObject;
    private SaveObject  mewCloudSaveObject;
    private SaveObject  mewLocalSaveObject;

    /// <summary>
    /// Which slot the open panel compares: -1 for none, 0 for normal and 1 for mew. These values
    /// match the page indices Title sets for those save files, and the select handlers use it to
    /// pick the file to overwrite.
    /// </summary>
    private int      showingIndex    = -1;
    /// <summary>
    /// Set while the panel is open so that later fetch results cannot replace the previews or the
    /// slot being compared.
    /// </summary>
    private bool     shown           = false;

    private CompositeDisposable     subs    = new CompositeDisposable();

    private RenderTexture   cloudRenderTexture;
    private RenderTexture   localRenderTexture;

    void Awake()
    {
        // 256x256 with no depth buffer; the camera renders the preview character into it, and the
        // info panel displays the texture.
        cloudRenderTexture = new RenderTexture(256, 256, 0, RenderTextureFormat.Default);
        cloudRTCamera.targetTexture = cloudRenderTexture;
        cloudInfo.SetRenderTexture(cloudRenderTexture);

        localRenderTexture = new RenderTexture(256, 256, 0, RenderTextureFormat.Default);
        localRTCamera.targetTexture = localRenderTexture;
        localInfo.SetRenderTexture(localRenderTexture);

        // The fetched event is static, so the handler stays attached until Dispose removes it.
        MelreRio.GooglePlaySavedGame.instance.Init();
        MelreRio.GooglePlaySavedGame.OnSavedGameFetched    += GooglePlaySavedGame_OnSavedGameFetched;
    }

    void Start()
    {
        cloudInfo.OnSelect += CloudInfo_OnSelect;
        localInfo.OnSelect += LocalInfo_OnSelect;

        // Fetching is deferred until authentication succeeds; on failure it is only logged, and
        // nothing is fetched until Title calls FetchSavedGame on a menu change.
        GBSocialManager.instance.Authenticate(success =>
        {
            if (success)
            {
                FetchSavedGame();
            }
            else
            {
                Debug.Log("TitleCloudPanel::Awake - fail to authenticate GameCenter");
            }
        });
    }

    /// <summary>
    /// Issues one request per slot file, and each reply arrives separately at the handler. A single
    /// call can therefore trigger the handler twice.
    /// </summary>
    public void FetchSavedGame()
    {
        Debug.Log("TitleCloudPanel - FetchSavedGame attempt to fetch saved game");
        MelreRio.GooglePlaySavedGame.instance.FetchSavedGame(SaveManager.SAVE_FILE_NAME);
        MelreRio.GooglePlaySavedGame.instance.FetchSavedGame(SaveManager.MEW_SAVE_FILE_NAME);
    }

    void GooglePlaySavedGame_OnSavedGameFetched(bool success, string filename, string data)
    {
        if (success)
        {
            // The static event can report other file names. The player save is skipped here, and
            // any other unexpected name leaves both slot flags false, so it only refreshes the
            // menu.
            if (string.CompareOrdinal(filename, SaveManager.PLAYER_SAVE_FILE_NAME) == 0)
            {
                // ignore player save
                return;
            }

            // Empty data counts as failure and returns before the menu refresh.
            if (string.IsNullOrEmpty(data))
            {
                Debug.LogErrorFormat("TitleCloudPanel - OnSavedGameFetch failure, either not logged in, or iCloud not enabled");
                return;
            }

            SaveObject  cloudSaveObject  = null;
            // Malformed JSON is logged and dropped, so the stored cloud object for that slot keeps
            // its previous value.
            try
            {
                cloudSaveObject = JsonUtility.FromJson<SaveObject>(data);
            }
            catch(System.Exception e)
            {
                Debug.LogErrorFormat("TitleCloudPanel - OnSavedGameFetch parsing json error {0}", e);                
                return;
            }

            bool is_normal  = string.Equals(filename, SaveManager.SAVE_FILE_NAME, System.StringComparison.Ordinal);
            bool is_mew     = string.Equals(filename, SaveManager.MEW_SAVE_FILE_NAME, System.StringComparison.Ordinal);

            if (cloudSaveObject != null)
            {
                if (is_normal)
                {
                    normalCloudSaveObject   = cloudSaveObject;
                    
                    // If a local copy loads, it is stored as the local object. If no local file
                    // exists, the cloud JSON is written as the local file, but the local field is
                    // not set, so no conflict panel can open for that fetch. Both paths publish
                    // CLOUD_DOWNLOADED, and other load errors are ignored.
                    SaveUtil.Load(
                        filename,
                        (SaveObject so) =>
                        {
                            normalLocalSaveObject   = so;
                            Game.gameStream.Publish(new SaveEvent()
                            {
                                type = SaveEvent.EventType.CLOUD_DOWNLOADED,
                            });
                        },
                        (SaveUtil.LoadError err) =>
                        {
                            switch(err.type)
                            {
                                case SaveUtil.LoadError.ErrorType.NoFileFoundError:
                                {
                                    if (cloudSaveObject != null)
                                    {
                                        string persistentPath           = System.IO.Path.Combine(SaveUtil.GetPersistentDataPath(), filename);
                                        SaveUtil.Write(persistentPath, JsonUtility.ToJson(cloudSaveObject));
                                        Game.gameStream.Publish(new SaveEvent()
                                        {
                                            type = SaveEvent.EventType.CLOUD_DOWNLOADED,
                                        });
                                    }
                                    break;
                                }
                            }
                        }
                    );
                }

                if (is_mew)
                {
                    mewCloudSaveObject  = cloudSaveObject;
                    
                    SaveUtil.Load(
                        filename,
                        (SaveObject so) =>
                        {
                            mewLocalSaveObject      = so;
                            Game.gameStream.Publish(new SaveEvent()
                            {
                                type = SaveEvent.EventType.CLOUD_DOWNLOADED,
                            });
                        },
                        (SaveUtil.LoadError err) =>
                        {
                            switch(err.type)
                            {
                                case SaveUtil.LoadError.ErrorType.NoFileFoundError:
                                {
                                    if (cloudSaveObject != null)
                                    {
                                        string persistentPath           = System.IO.Path.Combine(SaveUtil.GetPersistentDataPath(), filename);
                                        SaveUtil.Write(persistentPath, JsonUtility.ToJson(cloudSaveObject));
                                        Game.gameStream.Publish(new SaveEvent()
                                        {
                                            type = SaveEvent.EventType.CLOUD_DOWNLOADED,
                                        });
                                    }
                                    break;
                                }
                            }
                        }
                    );
                }
            }

            // Refreshes the menu first so its continue entries reflect any file just written, then
            // reads the page to decide whether to prompt.
            titleScript.UpdateMenu();
            int     index   = titleScript.GetMenuPageIndex();

            // Prompts only for the slot on the visible page. For example, if the normal file
            // arrives while page 1 is showing, nothing opens. Moving to page 0 makes Title call
            // FetchSavedGame again, and the next normal result then matches.
            if (is_normal && index == 0 && !shown)
            {
                if (normalCloudSaveObject != null && normalLocalSaveObject != null)
                {
                    if (normalCloudSaveObject.hash != normalLocalSaveObject.hash)
                    {
                        // The local save goes to the local side and the cloud save to the cloud
                        // side, so each panel's select handler writes its own object.
                        UpdateCloudInfoPanel(normalLocalSaveObject, localInfo, localPlayerEquip);
                        UpdateCloudInfoPanel(normalCloudSaveObject, cloudInfo, cloudPlayerEquip);
                        showingIndex    = 0;
                        Show();
                    }
                }
            }

            if (is_mew && index == 1 && !shown)
            {
                if (mewCloudSaveObject != null && mewLocalSaveObject != null)
                {
                    if (mewCloudSaveObject.hash != mewLocalSaveObject.hash)
                    {
                        UpdateCloudInfoPanel(mewLocalSaveObject, localInfo, localPlayerEquip);
                        UpdateCloudInfoPanel(mewCloudSaveObject, cloudInfo, cloudPlayerEquip);
                        showingIndex    = 1;
                        Show();
                    }
                }
            }
        }
    }

    #region Dialog Control
    public void Show()
    {
        // Set before showing so that fetch results arriving during the show are already blocked.
        shown   = true;
        base.Show();
    }
    public void Hide()
    {
        base.Hide();        
        shown       = false;
        // Clearing the slot here means any code that needs showingIndex must read it before
        // calling Hide.
        showingIndex    = -1;
    }
    #endregion

    /// <summary>
    /// Slot i of equipmentEquipped maps to PartType i, and -1 means empty. Empty slots are
    /// unequipped explicitly so the preview does not keep gear from a previously previewed save.
    /// </summary>
    void UpdateCloudInfoPanel(SaveObject saveObject, CloudInfoPanel info, PlayerEquip playerEquip)
    {
        int             slotCount               = saveObject.equipmentEquipped.Length;
        for(int i = 0; i < slotCount; i++)
        {
            int current                     = saveObject.equipmentEquipped[i];
            if (current == -1)
            {
                playerEquip.UnEquip((CatQuest.Data.Static.EquipData.PartType)i);
            }
            else
            {
                playerEquip.Equip((CatQuest.Data.Static.EquipData.PartType)i, current);
            }
        }

        info.SetLevel(saveObject.level);

        info.SetTimestamp(SaveUtil.GetDateTime(saveObject.timestamp));
    }

    /// <summary>
    /// Uses Title's shared confirmation panel, so its yes/no subscriptions replace any confirmation
    /// already open there.
    /// </summary>
    void CloudInfo_OnSelect()
    {
        titleScript.ShowConfirmationPanel
        (
            LocalizationManager.instance.GetString(StringKey.CLOUD_CHOOSE_FILE),
            LocalizationManager.instance.GetString(StringKey.GNR_CONFIRMATION),
            () =>
            {
                // The file to overwrite is chosen from showingIndex at the moment yes is pressed.
                // The write happens before Hide resets showingIndex to -1.
                if (showingIndex == 0)
                {
                    var persistentNormalPath   = System.IO.Path.Combine(SaveUtil.GetPersistentDataPath(), SaveManager.SAVE_FILE_NAME);
                    SaveUtil.Write(persistentNormalPath, JsonUtility.ToJson(normalCloudSaveObject));
                }
                if (showingIndex == 1)
                {
                    var persistentMewPath      = System.IO.Path.Combine(SaveUtil.GetPersistentDataPath(), SaveManager.MEW_SAVE_FILE_NAME);
                    SaveUtil.Write(persistentMewPath, JsonUtility.ToJson(mewCloudSaveObject));
                }
                Hide();
                shown   = false;
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPressPositive);

                // Published after the write so that listeners reloading from disk see the chosen
                // file.
                Game.gameStream.Publish(new SaveEvent()
                {
                    type = SaveEvent.EventType.CLOUD_DOWNLOADED
                });
            },
            () =>
            {
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
            }
        );
    }

    /// <summary>
    /// Mirrors the cloud handler but writes the local object back to the slot file, keeping the
    /// local version and dismissing the conflict.
    /// </summary>
    void LocalInfo_OnSelect()
    {
        titleScript.ShowConfirmationPanel
        (
            LocalizationManager.instance.GetString(StringKey.CLOUD_CHOOSE_FILE),
            LocalizationManager.instance.GetString(StringKey.GNR_CONFIRMATION),
            () =>
            {
                if (showingIndex == 0)
                {
                    var persistentNormalPath   = System.IO.Path.Combine(SaveUtil.GetPersistentDataPath(), SaveManager.SAVE_FILE_NAME);
                    SaveUtil.Write(persistentNormalPath, JsonUtility.ToJson(normalLocalSaveObject));
                }
                if (showingIndex == 1)
                {
                    var persistentMewPath      = System.IO.Path.Combine(SaveUtil.GetPersistentDataPath(), SaveManager.MEW_SAVE_FILE_NAME);
                    SaveUtil.Write(persistentMewPath, JsonUtility.ToJson(mewLocalSaveObject));
                }
                Hide();
                shown               = false;
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPressPositive);

                Game.gameStream.Publish(new SaveEvent()
                {
                    type = SaveEvent.EventType.CLOUD_DOWNLOADED
                });
            },
            () =>
            {
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
            }
        );
    }

    /// <summary>
    /// The fetch event is static. Without this unsubscribe it would keep calling into a destroyed
    /// panel. The preview textures live as long as the panel.
    /// </summary>
    void OnDestroy()
    {
        cloudInfo.OnSelect              -= CloudInfo_OnSelect;
        localInfo.OnSelect              -= LocalInfo_OnSelect;

        // Title.StartGame also calls Dispose, so this can be the second call. Removing a handler
        // that is not attached has no effect.
        Dispose();
        // The textures are created with new in Awake, so they are destroyed here along with the
        // panel.
        Destroy(cloudRenderTexture);
        Destroy(localRenderTexture);
    }

    public void Dispose()
    {
        subs.Dispose();
        // After this, fetch results no longer reach the panel, even if the object remains alive.
        MelreRio.GooglePlaySavedGame.OnSavedGameFetched    -= GooglePlaySavedGame_OnSavedGameFetched;
    }
}
