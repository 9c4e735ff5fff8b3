/*
 * A pooled effect holder for board blocks. Most Play methods take one or more named prefabs from
 * SweetopiaPool, parent them under this transform, activate them, and sometimes tint, move or
 * tween them. They then call Abandon, which schedules the optional callback and, separately, the
 * return of every child to SweetopiaPool and of this object to BMPool. PlayBlockChange and
 * PlayMove do not call Abandon, and PlayRainbowEffect reaches it only at the end of its coroutine.
 * The material and colour arrays are indexed by the colour, life or index values callers pass in,
 * so their lengths must cover those values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockCrash : BMRecycler
{
    /// <summary>
    /// Sets the sweep direction of PlayInGameBreaker: COL carries this object upward and ROW
    /// carries it to the right.
    /// </summary>
    public enum INGAMEBREAKER_TYPE
    {
        ROW = 0,
        COL = 1
    }
    
    /// <summary>
    /// Used only when the laser is not big: CROSS plays the first column and first row animators,
    /// ROW plays only the first row animator, and COL plays only the first column animator.
    /// </summary>
    public enum SHOOTINGSTAR_TYPE
    {
        CROSS = 0,
        ROW = 1,
        COL = 2
    }
    
    /// <summary>
    /// Indexed by the colour argument in PlayCrashDefault and PlayStarEffectAndBlockPieceCrash, and
    /// always at 3 in PlayCrashSinker, so it needs at least four entries.
    /// </summary>
    public  Material[] iceBlock;    
    public  Material[] itemColor;

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so life 0 picks entry 0 or 1 and any
    /// other life picks entry 2 or 3. The array therefore needs four entries.
    /// </summary>
    public Material[] gingerManMat;
    public Material[] popcornMat;
    /// <summary>
    /// Entry 0 is for the enum's zero colour at life 0, entry 1 for any life above 0, and 1 +
    /// colour for every other colour at life 0.
    /// </summary>
    public Material[] chocolateMat;

    /// <summary>
    /// Indexed by PlayLollipopEffect's index to set the star particle start colour.
    /// </summary>
    public Color[] colors;
    /// <summary>
    /// circleMaxScale is the screen extent divided by half of circleSize. With aspect above 0.7,
    /// 1.15 * 12.7 = 14.605, and 14.605 / 0.9375 gives about 15.58.
    /// </summary>
    float circleSize = 1.875f;
    float circleMaxScale;
    /// <summary>
    /// Only sets the local position; callers place the holder before starting an effect on it.
    /// </summary>
    public void Init (Vector3 pos)
    {
        transform.localPosition = pos;
    }

    /// <summary>
    /// The callback and the teardown are both scheduled at 0.5 s, so their order depends on
    /// TaskManager.
    /// </summary>
    public void PlayCloud(System.Action callback)
    {
        GameObject Cloud = SweetopiaPool.GetItem("Cloud", transform);
        Cloud.SetActive(true);

        Abandon(0.5f, 0.5f, true, callback);
    }

    /// <summary>
    /// ctSize is one cell step. The whole holder is moved and tweened, not the cloud. Clouds are
    /// reset to local zero so they ride at the holder's origin whatever offset a reused pooled item
    /// kept. Both start and target use z = -1.
    /// </summary>
    public void PlayInGameBreaker(INGAMEBREAKER_TYPE type, Point p, System.Action callback = null)
    {
        float ctSize = AccessOption.CELL_SCALE * 1.33f;  
        
        GameObject Item = SweetopiaPool.GetItem ("IngameBreaker", transform);
        Item.SetActive (true);
        Transform cloudR = Item.transform.Find ("IngameBreaker/CloudR");
        Transform cloudU = Item.transform.Find ("IngameBreaker/CloudU");

        Vector3 pos = transform.localPosition;
        pos.z = -1;
        
        switch (type) {
        case INGAMEBREAKER_TYPE.COL:
            cloudU.transform.localPosition = Vector3.zero;
            // For p.y = 3 the start is y = -5 * ctSize. The tween then runs to y = 20 * ctSize
            // over 1.75 s with x unchanged.
            pos.y = - (p.y + 2) * ctSize;
            
            transform.localPosition = pos;

            Vector3 upTarget = new Vector3 (pos.x, ctSize * 20, -1);
            
            cloudU.gameObject.SetActive (true);
            
            Holoville.HOTween.HOTween.To (gameObject.transform, 1.75f, new Holoville.HOTween.TweenParms ().Prop ("localPosition", upTarget));
            break;
        case INGAMEBREAKER_TYPE.ROW:
            cloudR.transform.localPosition = Vector3.zero;
            // For p.x = 2 the start is x = -3 * ctSize. The tween then runs to x = 15 * ctSize
            // over 1.75 s with y unchanged.
            pos.x = - (p.x + 1) * ctSize;
            transform.localPosition = pos;
            
            Vector3 rightTarget = new Vector3 (ctSize * 15, pos.y, -1);
            
            cloudR.gameObject.SetActive (true);
            
            Holoville.HOTween.HOTween.To (gameObject.transform, 1.75f, new Holoville.HOTween.TweenParms ().Prop ("localPosition", rightTarget));
            break;
        }
        
        // Hides both clouds, clears the item-in-use flag and calls back after 1.8 s, so another
        // item can only be used once this breaker has run.
        Abandon (1.8f, 1.8f, true,delegate {
            cloudR.gameObject.SetActive (false);
            cloudU.gameObject.SetActive (false);
            
            BoardControl.Instance.isAlreadyUseItem = false;
            if (callback != null)
                callback ();
        });
    }

    /// <summary>
    /// Sorts the Laser children by name: those starting with "Col" become column animators and all
    /// others become row animators. In the non-big case only index 0 of the chosen list plays, so
    /// each list needs at least one child. The BreakerImg sprite is shown only in that case.
    /// Teardown happens after 3 s, and the callback is scheduled with zero delay.
    /// </summary>
    public void PlayBlockRocketWithLaser(bool isBig, SHOOTINGSTAR_TYPE type, float dur, Point p, System.Action callback, BlockRef.BLOCK_ITEM itemType)
    {
        GameObject Item = SweetopiaPool.GetItem ("BreakerLaser", transform);
        
        Transform crashEffectTransform = Item.transform.Find("BreakerLaser/Laser");
        tk2dSpriteAnimator anim_Breaker= crashEffectTransform.parent.Find ("BreakerImg").GetComponent<tk2dSpriteAnimator> ();
        // The parent of the parent of Laser is the pooled item root, so this activates the whole
        // effect.
        crashEffectTransform.parent.parent.gameObject.SetActive (true);

        List<tk2dSpriteAnimator> columnAnimatorList = new List<tk2dSpriteAnimator>();
        List<tk2dSpriteAnimator> rowAnimatorList = new List<tk2dSpriteAnimator>();

        for (int i = 0; i < crashEffectTransform.childCount; i++)
        {
            if (crashEffectTransform.GetChild(i).gameObject.name.StartsWith("Col"))
            {
                columnAnimatorList.Add(crashEffectTransform.transform.GetChild(i).GetComponent<tk2dSpriteAnimator>());
            }
            else
            {
                rowAnimatorList.Add(crashEffectTransform.transform.GetChild(i).GetComponent<tk2dSpriteAnimator>());
            }
        }

        // The big variant plays BigCrashEffect on every column and row animator, whatever the
        // type.
        if (isBig)
        {
            foreach (tk2dSpriteAnimator anim in columnAnimatorList)
            {
                anim.gameObject.SetActive(true);
                anim.Play("BigCrashEffect");
            }
            foreach (tk2dSpriteAnimator anim in rowAnimatorList)
            {
                anim.gameObject.SetActive(true);
                anim.Play("BigCrashEffect");
            }
        }
        else
        {
            if (type == SHOOTINGSTAR_TYPE.CROSS) 
            {
                if (itemType == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL) 
                {
                    anim_Breaker.gameObject.SetActive (true);
                }
                else
                {
                    anim_Breaker.gameObject.SetActive (true);
                }
                columnAnimatorList[0].gameObject.SetActive(true);
                rowAnimatorList[0].gameObject.SetActive(true);
                columnAnimatorList[0].Play("CrashEffect");
                rowAnimatorList[0].Play("CrashEffect");
            }
            else if (type == SHOOTINGSTAR_TYPE.ROW)
            {
                anim_Breaker.gameObject.SetActive (true);
                rowAnimatorList[0].gameObject.SetActive(true);
                rowAnimatorList[0].Play("CrashEffect");
            }
            else
            {
                anim_Breaker.gameObject.SetActive (true);
                columnAnimatorList[0].gameObject.SetActive(true);
                columnAnimatorList[0].Play("CrashEffect");
            }
        }

        Abandon(3.0f, 0f, false, callback);
    }

    /// <summary>
    /// A col of 0 or below shows only the burst. A positive col also adds a DefaultCrash piece
    /// whose ice uses iceBlock[col].
    /// </summary>
    public void PlayStarEffectAndBlockPieceCrash(int col, System.Action callback)
    {
        GameObject Item = SweetopiaPool.GetItem ("BurstEffectForShootingStar",transform);
        
        Item.SetActive (true);

        if (col > 0)
        {
            GameObject ice = SweetopiaPool.GetItem ("DefaultCrash",transform).transform.Find("DefaultCrash/ice").gameObject;
            ice.GetComponent<Renderer>().material = iceBlock[col];
            ice.transform.parent.gameObject.SetActive(true);
        }



        Abandon(1f, 0f, false, callback);
    }

    /// <summary>
    /// Temporary pool items with no callback; everything is torn down after 1.6 s.
    /// </summary>
    public  void PlayBombExplosion()
    {   
        GameObject Item = SweetopiaPool.GetItem ("BombExplosion",transform);
        
        Item.SetActive(true);
        
        Abandon (1.6f, 0, true);
    }

    /// <summary>
    /// No Abandon is scheduled here, so the DefaultCrash child stays under this object until a
    /// later Abandon call on it.
    /// </summary>
    public void PlayBlockChange()
    {   
        GameObject Item = SweetopiaPool.GetItem ("DefaultCrash",transform);

        
        Item.SetActive(true);
    }
    
    public void PlayJollyFish()
    {
        GameObject Item = SweetopiaPool.GetItem("JollyFish", transform);

        Item.SetActive(true);

        Abandon(0.5f, 0, true);
    }

    public void PlayMoonMergeParticle(float dur)
    {
        GameObject Item = SweetopiaPool.GetItem("Moon", transform);
        
        Item.SetActive(true);
        
        Abandon(dur, 0, true);    
    }

    
    /// <summary>
    /// Tweens the world "position", not localPosition, over dur seconds.
    /// </summary>
    public void PlayMove (Vector3 position, float dur)
    {
        Holoville.HOTween.HOTween.To (transform, dur, "position", position);
    }

    public void PlayChangeBlock(bool isPaint, int color, System.Action callback)
    {
        GameObject Item = SweetopiaPool.GetItem("BlockChange", transform);

        Item.SetActive(true);

		// The callback is scheduled at 0.7 s and teardown at 1.9 s, with non-temporary pool
		// returns.
		Abandon(1.9f, 0.7f, false, callback);
    }

    /// <summary>
    /// Stop followed by Play restarts both particle systems from the start, even if a reused pooled
    /// item was still emitting.
    /// </summary>
    public void PlayCircleParticle()
    {
        GameObject Item = SweetopiaPool.GetItem ("Circle", transform);
        GameObject Item2 = SweetopiaPool.GetItem ("SpreadStar", transform);
        ParticleSystem Circle = Item.transform.GetChild (0).GetComponent<ParticleSystem> ();
        ParticleSystem SpreadStar = Item2.transform.GetChild (0).GetComponent<ParticleSystem> ();
        Circle.transform.parent.gameObject.SetActive (true);
        SpreadStar.transform.parent.gameObject.SetActive (true);
        Circle.Stop ();
        SpreadStar.Stop ();
        Circle.Play ();
        SpreadStar.Play ();
        Abandon (1f, 1f, true, null);
    }

    public void PlayRainbowEffect()
    {
        
        // Aspects above 0.7 use the smaller factor. Below it, 1.47 * 12.7 = 18.669 and 18.669 /
        // 0.9375 gives a circleMaxScale of about 19.91.
        float screen = Camera.main.aspect > 0.7f ?
                1.15f : 1.47f;

        screen *= 12.7f;
        
        circleMaxScale = screen / (circleSize * 0.5f);

        // circleMaxScale must be set before the coroutine reads it, which is why it is computed
        // first.
        StartCoroutine(CoShowEffectRainbowRainbow());
    }
    
    /// <summary>
    /// Each ring scales from zero to circleMaxScale over 5 s, and each starts 0.3 s after the
    /// previous one. After 1 s the rings are hidden one by one, 0.15 s apart. The spin sprite then
    /// fades, and finally everything is returned with zero delay.
    /// </summary>
    IEnumerator CoShowEffectRainbowRainbow ()
    {
        GameObject rainbowRoot = SweetopiaPool.GetItem ("RainbowRoot", transform);
        rainbowRoot.gameObject.SetActive (true);
        SpriteRenderer lolliBangBang = rainbowRoot.transform.Find ("RainbowRoot/RainbowSpin_new").GetComponent<SpriteRenderer> ();
        
        lolliBangBang.color = new Color (255f, 255f, 255f, 255f);
        
        Color[] ringColors = new Color[]{
            new Color(0/255f, 0/255f, 255/255f,0.3921569f),
            new Color(0f, 192/255f, 193/255f,0.3921569f),
            new Color(255/255f, 255/255f, 0/255f,0.3921569f),
            new Color(255/255f, 0/255f, 0/255f,0.3921569f),
            new Color(135/255f, 0/255f, 255/255f,0.3921569f),
            new Color(64/255f, 119/255f, 245/255f,0.3921569f),
            new Color(39/255f, 249/255f, 254/255f,0.3921569f),
            new Color(180/255f, 116/255f, 255/255f,0.3921569f),
            new Color(142/255f, 64/255f, 134/255f,0.3921569f),
            new Color(170/255f, 170/255f, 170/255f,0.3921569f)
        };
        
        float delay = 0f;
        Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence ();
        
        List<tk2dSprite> rainbowImages = new List<tk2dSprite> ();
        // Only children of the first child whose names start with "Circle" become rings.
        // ringColors has ten entries, so there may be at most ten.
        for (int i=0; i < rainbowRoot.transform.GetChild (0).childCount; ++i) {
            if (rainbowRoot.transform.GetChild (0).GetChild (i).gameObject.name.StartsWith ("Circle")) 
            {
                   
                rainbowImages.Add (rainbowRoot.transform.GetChild (0).GetChild (i).GetComponent<tk2dSprite> ());                
            }
        }
        
        for (int i=0; i<rainbowImages.Count; ++i) {
            rainbowImages [i].color = ringColors [i];
            
            rainbowImages [i].transform.localScale = Vector3.zero;
            
            rainbowImages [i].gameObject.SetActive (true);
            
            seq.Insert (delay, Holoville.HOTween.HOTween.To (rainbowImages [i].transform, 5, new Holoville.HOTween.TweenParms ().Prop ("localScale", Vector3.one * circleMaxScale)));
            // For example, the fourth ring (i = 3) starts at 0.9 s and finishes at 5.9 s, although
            // it is hidden earlier.
            delay += 0.3f;
        }
        
        seq.Play ();
        yield return new WaitForSeconds(1f);
        
        for (int i=0; i<rainbowImages.Count; ++i) {
            rainbowImages [i].gameObject.SetActive (false);
            yield return new WaitForSeconds(0.15f);
        }
        
        float _sum = 0;
        // _sum grows by 300 per second, so the fade takes about 255 / 300 = 0.85 s. Alpha is (255
        // - _sum) / 255 on each frame.
        while(_sum <= 255) 
        {
            _sum += Time.deltaTime * 300;
            lolliBangBang.color = new Color(1f, 1f, 1f, (255 - _sum) / 255f);
            yield return new WaitForEndOfFrame();
        }

        Abandon (0f, 0f, false, null);
    }
    
    //delayTime determines the retention time before returning to pool.
    public void Abandon (float delayTime, float callbackDelayTime, bool isTemp, System.Action callback = null)
    {
        if (callback != null)
        {
            // The callback and the teardown are scheduled independently. A callback delay longer
            // than delayTime runs after the children have been returned.
            TaskManager.DoSecondsAfter(delegate
            {
                callback();
            }, callbackDelayTime);
        }

        TaskManager.DoSecondsAfter (delegate {
            // Children are walked from the last index so the remaining indices stay valid if
            // returning a child detaches it from this transform.
            for (int i = transform.childCount - 1; i >= 0; --i)
            {
                SweetopiaPool.Abandon (transform.GetChild (i).gameObject, isTemp);
            }
            
            // isTemp is passed only to SweetopiaPool for the children; the holder itself always
            // goes back through BMPool.
            BMPool.Abandon (gameObject);
        }, delayTime);
    }

    /// <summary>
    /// Like PlayCrashDefault, but always uses iceBlock[3].
    /// </summary>
    public void PlayCrashSinker(System.Action callback)
    {
        GameObject Item = SweetopiaPool.GetItem("DefaultCrash", transform);
        Item.transform.Find("DefaultCrash/crystal").gameObject.SetActive(true);
        GameObject ice = Item.transform.Find("DefaultCrash/ice").gameObject;
        ice.GetComponent<Renderer>().material = iceBlock[3];
        Item.SetActive(true);
        Abandon(1f, 0.2f, false, callback);
    }

    /// <summary>
    /// Shows the glow with its ice hidden. The callback is scheduled at 0.2 s and teardown at 0.3
    /// s.
    /// </summary>
    public void PlayCrashItem(System.Action callback)
    {
        GameObject Item = SweetopiaPool.GetItem("BlockGlow", transform);
        
        Item.transform.Find("BlockGlow/ice").gameObject.SetActive(false);
        Item.SetActive(true);
        
        Abandon(0.3f, 0.2f, true, callback);
    }
    
    /// <summary>
    /// color picks the iceBlock material directly, so it must be a valid index. The callback is
    /// scheduled at 0.2 s and teardown at 1 s.
    /// </summary>
    public void PlayCrashDefault(int color, System.Action callback)
    {
        GameObject Item = SweetopiaPool.GetItem("DefaultCrash", transform);

        Item.transform.Find("DefaultCrash/crystal").gameObject.SetActive(true);
        GameObject ice = Item.transform.Find("DefaultCrash/ice").gameObject;
        ice.GetComponent<Renderer>().material = iceBlock[color];
        
        Item.SetActive(true);
        
        Abandon(1f, 0.2f, false, callback);
    }
    /// <summary>
    /// Temporary IceCrash item, with the callback at 0.2 s and teardown at 1 s.
    /// </summary>
    public void PlayCrashFrozenstar(System.Action callback)
    {
        GameObject Item = SweetopiaPool.GetItem ("IceCrash", transform);
        Item.SetActive(true);

        Abandon(1f, 0.2f, true, callback);
    }
    /// <summary>
    /// Shares the CookieCrash particle with PlayCrashChocolate and swaps its material by life
    /// before showing it, then plays the crunch sound.
    /// </summary>
    public void PlayCrashGingerMan(int life, System.Action callback = null)
    {
        ParticleSystem crashParticle = SweetopiaPool.GetItem ("CookieCrash", transform).transform.GetChild(0).GetComponent<ParticleSystem>();

        if (life == 0)
        {
            crashParticle.GetComponent<Renderer>().material = gingerManMat[Random.Range(0, 2)];
        }
        else
        {
            crashParticle.GetComponent<Renderer>().material = gingerManMat[Random.Range(2, 4)];
        }

        crashParticle.transform.parent.gameObject.SetActive(true);

        BMSoundHelper.Play("crunch");
        Abandon(1f, 0f, true, callback);
    }

    /// <summary>
    /// default(BLOCK_COLOR) is the enum's zero value. For a colour whose int value is 2 at life 0,
    /// the material is chocolateMat[3].
    /// </summary>
    public void PlayCrashChocolate(int life, BlockRef.BLOCK_COLOR _color, System.Action callback = null)
    {
        ParticleSystem crashParticle = SweetopiaPool.GetItem("CookieCrash", transform).transform.GetChild(0).GetComponent<ParticleSystem>();

        if (life == 0)
        {
            if (_color == default(BlockRef.BLOCK_COLOR))
            {
                crashParticle.GetComponent<Renderer>().material = chocolateMat[0];
            }
            else
            {
                crashParticle.GetComponent<Renderer>().material = chocolateMat[1 + (int)_color];
            }
        }
        else
        {
            crashParticle.GetComponent<Renderer>().material = chocolateMat[1];
        }

        crashParticle.transform.parent.gameObject.SetActive(true);

        Abandon(1f, 0f, true, callback);
    }

    /// <summary>
    /// Uses two pool items, a freeze animation and a Frozen overlay. The animation is scaled to
    /// CELL_SCALE / BLOCK_SCALE_ADJUST times 1.02, slightly above one cell.
    /// </summary>
    public void PlayFrozen()
    {
        tk2dSpriteAnimator ani = SweetopiaPool.GetItem("FreezeAnimation", transform).transform.GetChild(0).Find("Animation").GetComponent<tk2dSpriteAnimator>();
        GameObject Item = SweetopiaPool.GetItem("Frozen", transform);
        ani.transform.localScale = Vector3.one * (AccessOption.CELL_SCALE / BoardControl.BLOCK_SCALE_ADJUST) * 1.02f;
        ani.Play("ice");
        ani.transform.parent.parent.gameObject.SetActive(true);
        Item.SetActive(true);
        
        Abandon(0.8f, 0f, true);
    }

    /// <summary>
    /// Unlike the other methods, the callback runs synchronously here, before any teardown is
    /// scheduled. The popcorn particle material is entry 0 or 1 at random.
    /// </summary>
    public void PlayPopcorn(System.Action callback = null)
    {
        GameObject popcornEffect = SweetopiaPool.GetItem("PopcornEffect", transform);
        popcornEffect.transform.Find ("PopcornEffect/popcornParticle").GetComponent<Renderer> ().material = popcornMat[Random.Range(0, 2)];
        popcornEffect.SetActive(true);

        if (callback != null)
            callback();
        
        Abandon(1f, 0.2f, false);
    }

    public void PlayCrashLayered(System.Action callback)
    {
        GameObject Item = SweetopiaPool.GetItem("DefaultCrash", transform);
        Item.SetActive(true);
        
        Abandon(1f, 0.2f, false, callback);
    }

    /// <summary>
    /// Shows the same glow as PlayCrashItem, but schedules the callback at 0.7 s and teardown at
    /// 1.9 s.
    /// </summary>
    public void PlayCrashHammer(int color, System.Action callback)
    {
        GameObject Item = SweetopiaPool.GetItem("BlockGlow", transform);
        
        Item.transform.Find("BlockGlow/ice").gameObject.SetActive(false);
        Item.SetActive(true);
        
        Abandon(1.9f, 0.7f, true, callback);
    }

    /// <summary>
    /// The star particle start colour is set from colors[index] before activation. All three items
    /// are temporary and torn down after 1 s.
    /// </summary>
    public void PlayLollipopEffect(int index)
    {
        GameObject lollipopStar = SweetopiaPool.GetItem("LolliPopEffectStar", transform);
        GameObject lineCircle = SweetopiaPool.GetItem("LineCircle", transform);
        GameObject pastelColorCircle = SweetopiaPool.GetItem("PastelColorCircle", transform);

        lollipopStar.transform.GetChild(0).
                    GetComponent<ParticleSystem>().startColor = colors[index];
             
        lineCircle.SetActive(true);
        pastelColorCircle.SetActive(true);
        lollipopStar.SetActive(true);

        Abandon(1f, 1f, true);
    }
}
