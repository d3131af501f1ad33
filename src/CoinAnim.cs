/*
 * On each left mouse press, spawns thirteen coin images at random points within 60 units of
 * parentRect's origin, then moves each with LeanTween to stopAnimRect's local position over one
 * second and destroys it when its tween ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class CoinAnim : MonoBehaviour
{
    public RectTransform parentRect;
    public RectTransform stopAnimRect;
    public Image imagePrefab;

    List<Image> imageClones = new List<Image>();
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StartCoinAnim();
        }
    }

    public void StartCoinAnim()
    {
        for (int i = 0; i < 13; i++)
        {
            Image imageClone = Instantiate(imagePrefab, Random.insideUnitCircle * 60, imagePrefab.rectTransform.localRotation);
            imageClone.rectTransform.SetParent(parentRect, false);
            imageClones.Add(imageClone);
        }

        for (int i = 0; i < imageClones.Count; i++)
        {
            LeanTween.move(imageClones[i].rectTransform, stopAnimRect.transform.localPosition, 1.0f).setDestroyOnComplete(true);
        }

        // The list is emptied because the tweens now remove the clones.
        imageClones.Clear();

    }
}
