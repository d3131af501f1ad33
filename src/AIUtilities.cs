/*
 * Runs a cowry-throw demo: ThrowCowry draws four random 0/1 results through TalbeNoUtilities and
 * starts one coroutine per cowry. Each coroutine steps the matching SpriteRenderer through the
 * cowry sprite sheet, backward for 0 and forward otherwise. Other helpers build legacy scale-pulse
 * clips at runtime, or move a GameObject along the first player's path from GlobalStorage with a
 * pulse at each stop. Both clip helpers need an Animation component on the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP;

public class AIUtilities : MonoBehaviour
{
    public RectTransform _rectAnim;
    public Sprite[] _dice;
    public SpriteRenderer[] _spriteHolder;
    public Sprite[] _cowrySpriteSheet;
    public Image _imageToAnimate;

    void Awake()
    {

    }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            // Rotates the image to 30 degrees over half a second, with a back-ease that winds up
            // slightly before moving.
            LeanTween.rotate(_imageToAnimate.rectTransform,30, 0.5f).setEaseInBack();

        }
    }
    public void ThrowCowry()
    {
        int[] _cowry = TalbeNoUtilities.GetRandomArrayOfCowry();

        // Counts the 0 results, but four 1s count as 8; e.g. {0,1,0,1} logs 2 and {1,1,1,1} logs
        // 8.
        Debug.Log("TOTAL_COUNT = " + TalbeNoUtilities.GetCountOfCowryFromIntArrays(_cowry));
        string _text = TalbeNoUtilities.GetStringOfIntArray(_cowry);
        Debug.Log("STRING" + TalbeNoUtilities.GetStringOfIntArray(_cowry));
        Debug.Log("ARRAY" + TalbeNoUtilities.GetIntArrayOfString(_text));
        // Result i drives sprite holder i, so _spriteHolder needs at least four entries; all flips
        // run at once.
        for (int _index = 0; _index < _cowry.Length; _index++)
        {
            ThrowCowryAnim(_index, _cowry[_index]);
        }
    }

    public void ThrowCowryAnim(int cowrySpriteHolderIndexs, int cowryRandomValue)
    {
        if (cowryRandomValue == 0)
        {
            StartCoroutine(PlayCowryAnimationForTop(cowrySpriteHolderIndexs));
        }
        else
        {
            StartCoroutine(PlayCowryAnimationForBotttom(cowrySpriteHolderIndexs));
        }
    }

    IEnumerator PlayCowryAnimationForTop(int _spriteHolderIndex)
    {
        // Counts down and stops before index 0, so the reverse flip ends on the sheet's second
        // frame.
        for (int _index = _cowrySpriteSheet.Length - 1; _index > 0; _index--)
        {
            _spriteHolder[_spriteHolderIndex].sprite = _cowrySpriteSheet[_index];
            yield return new WaitForSeconds(0.05f);
        }
    }

    IEnumerator PlayCowryAnimationForBotttom(int _spriteHolderIndex)
    {
        for (int _index = 0; _index < _cowrySpriteSheet.Length; _index++)
        {
            _spriteHolder[_spriteHolderIndex].sprite = _cowrySpriteSheet[_index];
            yield return new WaitForSeconds(0.05f);
        }
    }
    IEnumerator MoveAndScale(int _positionCount, GameObject _gameObject)
    {
        for (int i = 0; i < _positionCount; i++)
        {
            // Only path 0 is used, and _positionCount must not exceed its length. Each 0.5 s move
            // and pulse is followed by a 0.7 s wait.
            LeanTween.move(_gameObject, GlobalStorage.instance.playersPathPositions[0][i], 0.5f).setEase(LeanTweenType.linear);
            Anim(_gameObject);
            yield return new WaitForSeconds(0.7f);
        }
    }

    public void _CreateAnimation(GameObject _Go)
    {
        float scalex = _Go.transform.localScale.x;
        //CREATE SCALE UP/DOWN ANIMATION


        Animation anim = _Go.GetComponent<Animation>();

        //SCALE CURVE CLIP
        AnimationCurve animationCurveScaleX = AnimationCurve.Linear(0.0f, _Go.transform.localScale.x, 0.25f, scalex + 0.3f); // x
        // Both curves peak at scalex + 0.3 and return to scalex, so Y ends at the starting X; e.g.
        // a start of (1, 2) takes Y 2 → 1.3 → 1.
        AnimationCurve animationCurveScaleY = AnimationCurve.Linear(0.0f, _Go.transform.localScale.y, 0.25f, scalex + 0.3f); // y

        //SCALE DOWN ON THE SAME CURVES, since a second curve on a property replaces the first
        animationCurveScaleX.AddKey(0.5f, scalex); // x
        animationCurveScaleY.AddKey(0.5f, scalex); // y

        //ANIM CLIP
        AnimationClip animationClip = new AnimationClip();
        // A clip made at runtime must be legacy to play through the Animation component.
        animationClip.legacy = true;

        //ADD CURVE TO ANIMATION CLIP
        animationClip.SetCurve(string.Empty, typeof(Transform), "localScale.x", animationCurveScaleX);

        animationClip.SetCurve(string.Empty, typeof(Transform), "localScale.y", animationCurveScaleY);

        anim.AddClip(animationClip, "test");
        anim.Play("test");
    }

    public void Anim(GameObject goAnim)
    {
        Animation anim = goAnim.GetComponent<Animation>();

        AnimationCurve animationCurve;
        AnimationClip animationClip = new AnimationClip();
        animationClip.legacy = true;

        // These are absolute scales: the object pulses 0.8 → 1.2 → 0.8 on both axes over 0.5 s,
        // whatever its prior scale.
        Keyframe[] keyFrames = new Keyframe[3];
        keyFrames[0] = new Keyframe(0.0f, 0.8f);
        keyFrames[1] = new Keyframe(0.25f, 1.2f);
        keyFrames[2] = new Keyframe(0.5f, 0.8f);

        animationCurve = new AnimationCurve(keyFrames);

        animationClip.SetCurve(string.Empty, typeof(Transform), "localScale.x", animationCurve);
        animationClip.SetCurve(string.Empty, typeof(Transform), "localScale.y", animationCurve);

        anim.AddClip(animationClip, animationClip.name);
        anim.Play(animationClip.name);
    }

    public void ButtonClicked()
    {
        Debug.Log("CLICKED");
    }
}
