/*
 * Cleans up after a stage ends and then picks the next scene or story script. Start hides the UI
 * root and releases sounds. It destroys the save object and the stage world, removes the map skill
 * singleton and forces a master data update. It then branches on retire, tutorial state and
 * whether a local story file exists. changeScene picks the target scene, normally "main". In the
 * point event it picks the event stage scene or the event menu. It then either fades straight
 * there or passes that scene to the story loader.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class ExitProceedManager : MonoBehaviour
{
    // Use this for initialization
    IEnumerator Start()
    {
        string AdvTextName;
        // World and stage indices are zero-based, so category 3, world index 0 and stage index 1
        // give "C03_W01_S02_02.txt".
        AdvTextName = "C" + MainQuestMenu.CategoryId.ToString("00") + "_W" + (MainQuestMenu.WorldIndex + 1).ToString("00") + "_S" + (MainQuestMenu.StageIndex + 1).ToString("00") + "_02.txt";

        // The retire flag must be read here, before the save object is deleted below.
        bool RetireFlg = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.RetireFlg;

        // The UI root reference is kept so the fade-finish callbacks below can redraw it and
        // re-enable its colliders.
        UIRootUndestroy ud = GameObject.Find("UI Root").GetComponent<UIRootUndestroy>();
        ud.SetDraw(false);

        SoundPlayer.release();

        GameObject saveObj = GameObject.Find("SaveManager");
        if (saveObj != null)
        {
            SaveManager.DeleteData();
            Object.Destroy(saveObj);
        }
        if(GameObject.Find("StageWorld")!=null)
        {
            Destroy(GameObject.Find("StageWorld"));
        }

        // メインスキルのシングルトンを削除。
        MapSkillManager.deleteInstance();

        MainStageApiBroker.fForcedMasterUpdate = true;

        // On retire, no story script plays; the UI is restored after the fade and the scene
        // changes at once.
        if (RetireFlg == true)
        {
            SingletonMonoBehaviour<FadeManager>.Instance.finishevent = () =>
            {
                if (ud != null)
                {
                    ud.SetDraw(true);
                    ud.SetCollider(true);
                }
            };

            changeScene(null, true);
            yield break;
        }

        // The first tutorial stage loads its closing script with "inst" as the second argument,
        // and later tutorial stages clear the tutorial flag and use "main".
        if (GlobalTutorial.IsTutorial && SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage == 0)
        {
            yield return new WaitForSeconds(1.0f);
            AdvSystem.Load("C00_W00_S00_02.txt", "inst");
        }
        else
        {
            if (GlobalTutorial.IsTutorial)
            {
                yield return new WaitForSeconds(1.0f);
                GlobalTutorial.IsTutorial = false;
                AdvSystem.Load("C00_W00_S01_02.txt", "main");
            }
            else
            {
                // The story file is looked up under persistentDataPath/AdvScript. It is played
                // only when no travel info exists or its status is not 4.
                if (System.IO.File.Exists(Application.persistentDataPath + "/AdvScript/" + AdvTextName) == true
                    && (MainQuestMenu.StageTravelInfo == null || MainQuestMenu.StageTravelInfo.Status != 4))
                {
                    yield return new WaitForSeconds(1.0f);
                    changeScene(AdvTextName, false);
                }
                else
                {
                    SingletonMonoBehaviour<FadeManager>.Instance.finishevent = () =>
                    {
                        if (ud != null)
                        {
                            ud.SetDraw(true);
                            ud.SetCollider(true);
                        }
                    };

                    changeScene(null, false);
                }
            }
        }

        yield return null;
    }

    void Update()
    {
    }

    private void changeScene(string advTextName, bool fRetire)
    {
        string nextScene = "main";

        if (MainQuestMenu.CategoryId == (int)AppEventDefine.Category.Point
            && Sugoroku.Api.Db.Master.EventBaseEntity.isActive(AppEventDefine.Category.Point, true)
            && MainStageApiBroker.stageMasterDictionary != null
            && MainStageApiBroker.stageMasterDictionary.ContainsKey(MainQuestMenu.WorldId))
        {
            // With 3 stages in the world, stage index 1 gives 2 > 1 and goes to the event stage
            // scene, while index 2 goes to the event menu. A retire always goes to the event stage
            // scene.
            if (fRetire == true || (MainStageApiBroker.stageMasterDictionary[MainQuestMenu.WorldId].Count - 1) > MainQuestMenu.StageIndex)
            {
                nextScene = "main_nml_stage";
                // S - 2 やS - 3 などマップをタップしたあと
                // S - 1 のマップに戻ると StageIndexが 0になる
                // なので、次の面へ進んだか判定し条件分岐
            }
            else
            {
                nextScene = "event_menu";
            }
        }

        // With no script name the scene loads with a fade; otherwise the story loader receives the
        // next scene name.
        if (string.IsNullOrEmpty(advTextName))
        {
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(nextScene, ConstManager.FADE_INOUT_SPD);
        }
        else
        {
            AdvSystem.Load(advTextName, nextScene);
        }
    }
}
