/*
 * Shows a loading screen with a random tip frame, saves local data, and loads the requested scene
 * after a half-second timer.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    static public int tipIdx=0;
    UISpriteAnimation tipAnim;

    #region Unity function
    void Awake()
    {
        tipAnim = this.transform.Find("Hint/Hint_1").GetComponent<UISpriteAnimation>();
        tipAnim.RebuildSpriteList();
   
        this.enabled = false;
        
    }

    void FixedUpdate()
    {
    }

    #endregion

    

    public void Load(string level)
    {
        LocalDB.save();

        this.gameObject.SetActive(true);

        // Integer Random.Range excludes its maximum, so tipIdx falls in 0 to TOTAL_TIP_NUM minus
        // one.
        tipIdx = Random.Range(0, Global.TOTAL_TIP_NUM);
        tipAnim.gotoAndStop(tipIdx);
        GameTimer.Start(0.5f, 1, null, delegate()
        {
            Application.LoadLevel(level);
        }, true);

        this.enabled = true;
    }

    public void hide()
    {
        this.gameObject.SetActive(false);
    }
}
