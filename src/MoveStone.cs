/*
 * A step condition for carrying a stone in the bucket to a marked area and setting it down inside
 * one of the circles. Each CheckSuccess call first updates shared state: it toggles
 * Excavator.canI, pins a held stone to the bucket centre with heavy drag, and picks which stone
 * counts as held. Far from the area it aims the arrow and warns if the stone falls. Near the area,
 * a drop inside a circle starts a 3-second timer, after which one success is counted and the
 * dialog is shown for 3 more seconds before it returns true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveStone : NextStepCondition
{
    #region Variables    
    GameObject yumbo;
    GameObject arrow;
    GameObject moveStoneArea;
    GameObject bucket;
    GameObject bucketCenter;
    public GameObject stone_shovel;
    GameObject[] stones;
    GameObject[] cricles;
    Vector3 target;
    int MAX_MOVE_SOLID;
    Ver1Stage1Manager controlStage1;
    BucketShaveSoil bucketScript;
    YumboColliderScript yumboColliderScript;
    int terrainMask;
    Excavator exScript;
    private bool isChangeText;
    private bool isSuccess;
    private bool isPlusNumberSuccess;
    float dis1;
    float dis2;
    float dis3;
    float successTime;
    float timeShowSuccess;
    string stoneCollisonTag;
    #endregion

    public MoveStone(GameObject _yumbo, GameObject _arrow, GameObject _moveStoneArea, GameObject _bucket, GameObject _bucketCenter, GameObject[] _stones, GameObject[] _cricles, int _MAX_MOVE_SOLID, Ver1Stage1Manager _control)
    {
        yumbo = _yumbo;
        arrow = _arrow;
        moveStoneArea = _moveStoneArea;
        bucket = _bucket;
        bucketCenter = _bucketCenter;
        stones = _stones;
        cricles = _cricles;
        MAX_MOVE_SOLID = _MAX_MOVE_SOLID;
        controlStage1 = _control;
    }

    /// <summary>
    /// OnStart must run first, since it sets target and the bucketScript, yumboColliderScript and
    /// exScript references used here.
    /// </summary>
    public override bool CheckSuccess()
    {
        ChangeStatusDownBigArm();
        SetDragShovelStone();
        SetStoneShovel();
        
        // Distance runs from the machine's origin to the area's position; 10 units splits the
        // travel branch from the drop branch.
        if (Vector3.Magnitude(yumbo.transform.position - target) > 10f) {
            LookAtPourArea();
            // isSuccess suppresses the fall alert once a stone has been set down inside a circle,
            // so driving away afterwards raises no warning.
            if(StoneShovelIsDrop() && !isSuccess) {
                TextManager.SetText(DynamicTextName.Alert, "stage1.alert_stone_fall");
                GUIManager.ShowGUI(GUIName.AlertDialog);
            }
            else {
                TextManager.SetText(DynamicTextName.Alert, "null");
                GUIManager.HideGUI(GUIName.AlertDialog);
            }
        }
        else {
            // Set on every near call; on the first one ChangeTextGuide overwrites it with the
            // dump_stone text, and after that this text stays.
            TextManager.SetText(DynamicTextName.Guide, "stage1.lay_stone_green_frame");
            ChangeTextGuide();
            arrow.SetActive(false);
            
            if(StoneShovelIsDrop()) {
                
                
                // StoneShovelIsDrop returned true, so stone_shovel is not null here; a drop
                // outside every circle returns false without advancing the timer.
                if(!CheckDumpStoneCricle()) {                
                    TextManager.SetText(DynamicTextName.Alert, "stage1.stone_fall_out_cricle");
                    GUIManager.ShowGUI(GUIName.AlertDialog);

                    return false;
                }
                else {
                    TextManager.SetText(DynamicTextName.Alert, "null");
                    GUIManager.HideGUI(GUIName.AlertDialog);
                }
                
                isSuccess = true;
                // The timer grows only on calls with the stone dropped in a circle near the area,
                // and OnStart does not reset it.
                successTime += Time.deltaTime;

                if(successTime > 3f) {
                    if(!isPlusNumberSuccess) {
                        controlStage1.numberSuccessStep++;
                        isPlusNumberSuccess = true;
                    }                    
                    ShowCompleteStepDialog();
                    timeShowSuccess += Time.deltaTime;
                    if(timeShowSuccess > 3f) {
                        return true;
                    }
                }
                else {
                    return false;
                }
                
            }
            
        }
        return false;
    }

    public override void OnStart()
    {
        isSuccess = false;
        isChangeText = false;
        TextManager.SetText(DynamicTextName.Guide, "stage1.move_stone_goto_blue_area");
        TextManager.SetText(DynamicTextName.InfoState, "stage1.infodetail.move_stone_goto_blue_area");
        target = moveStoneArea.transform.position;
        
        bucketScript = bucket.GetComponent<BucketShaveSoil>();
        yumboColliderScript = yumbo.GetComponent<YumboColliderScript>();
        exScript = yumbo.GetComponent<Excavator>();
    }

    public override void OnComplete()
    {
        
        GUIManager.HideGUI(GUIName.CompleteStepDialog);
    }

    #region My Functions
    
    void ChangeStatusDownBigArm() {
        // canI is cleared while the machine touches a stone and no stone is held, meaning none is
        // chosen or the chosen one has dropped; otherwise it is restored. Each branch writes only
        // on change.
        if((stone_shovel == null || StoneShovelIsDrop()) && yumboColliderScript.isCollisonStone) {
            if(exScript.canI) {
                exScript.canI = false;
            }
        }
        else if (!exScript.canI) {
            exScript.canI = true;
        }
    }

    bool StoneShovelIsDrop() {
        if(stone_shovel == null) {
            return false;
        }
        return stone_shovel.GetComponent<StoneManage>().isDrop;
    }
	void ShowCompleteStepDialog() {
        TextManager.SetText(DynamicTextName.NumberSuccessStepTitle, "stage1.number_move_stone_success");
		TextManager.SetText(DynamicTextName.NumberStepComplete, controlStage1.numberSuccessStep.ToString());		
		TextManager.SetText(DynamicTextName.NumbertimeRemain, (MAX_MOVE_SOLID-controlStage1.numberSuccessStep).ToString());
		GUIManager.ShowGUI(GUIName.CompleteStepDialog);
	}

    void SetDragShovelStone() {
        if(stone_shovel == null) {
            return;
        }
        // A closed, non-digging bucket with the stone inside the centre capsule snaps the stone to
        // the centre and raises its drag to 50; once the bucket can dig again and the stone is not
        // dropped, drag falls back to 0.1.
        if(!bucketScript.isDigging && bucketScript.IsCloseBucket() && bucketCenter.GetComponent<CapsuleCollider>().bounds.Contains(stone_shovel.transform.position)) {
            stone_shovel.transform.position = bucketCenter.transform.position;
            stone_shovel.GetComponent<Rigidbody>().drag = 50f;
            stone_shovel.GetComponent<Rigidbody>().angularDrag = 50f;
        }
        else if(bucketScript.CanDiging() && !stone_shovel.GetComponent<StoneManage>().isDrop) {
            stone_shovel.GetComponent<Rigidbody>().drag = 0.1f;
            stone_shovel.GetComponent<Rigidbody>().angularDrag = 0.1f;
        }
    }

    void LookAtPourArea() {
        Vector3 targetDir = target - yumbo.transform.position;

        Quaternion targetRotation = Quaternion.LookRotation(targetDir);

        
        targetRotation *= Quaternion.Euler(90f, 0f, 180f);
        arrow.transform.rotation = targetRotation;
        // The arrow shows only while a stone is inside the bucket and not dropped, so it
        // disappears when nothing is carried.
        if(checkStoneInBucket(stone_shovel) && !StoneShovelIsDrop()) {
            if(!arrow.activeInHierarchy) {
                arrow.SetActive(true);
            }
        }
        else {
            if(arrow.activeInHierarchy) {
                arrow.SetActive(false);
            }
        }
    }
    void SetStoneShovel() {
        // A new stone is chosen only when none is held or the held one has dropped, and only with
        // the bucket closed and not digging; if several stones are inside, the last one in the
        // stones array wins.
        if(stone_shovel == null || stone_shovel.GetComponent<StoneManage>().isDrop) {
            
            if(!bucketScript.isOpenBucket && !bucketScript.isDigging) {
                foreach (GameObject item in stones) {
                    if(checkStoneInBucket(item)) {
                        stone_shovel = item;
                    }
                }
            }
            else {
                return;
            }
        }
    }

    
    
    bool checkStoneInBucket(GameObject _stonne) {
        if(_stonne != null) {
            if(bucketCenter.GetComponent<Collider>().bounds.Contains(_stonne.transform.position)) {
                return true;
            }
        }
        return false;
    }

    void ChangeTextGuide() {
            if(isChangeText) {
                return;
            }
            TextManager.SetText(DynamicTextName.Guide, "stage1.dump_stone");
            TextManager.SetText(DynamicTextName.InfoState, "stage1.infodetail.dump_stone");
            isChangeText = true;
    }

    bool CheckDumpStoneCricle() {
        foreach (GameObject _cricle in cricles) {
            if(_cricle.GetComponent<Collider>().bounds.Contains(stone_shovel.transform.position)) {
                
                return true;
            }
        }
        return false;
    }

    #endregion
}
