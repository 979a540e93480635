/*
 * Drives the scene object of one aro requirement. AroLevelRequirement hands itself over through
 * SetLevelReq, then ResetRequirement restores scale, colour and the material values _TexCutoff and
 * _EffectRadius. The first Ball-tagged collider to enter the trigger is reported to that
 * requirement. The object then shrinks in a coroutine while Update runs the two material values
 * down one after the other. SetLevelReq must run before ResetRequirement or RestartRequirement,
 * because it fetches the material both of them use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AroChecker : MonoBehaviour {

    private AroLevelRequirement req;
    Material mat;
    /// <summary>
    /// Stops a second trigger contact from counting again until SetLevelReq or ResetRequirement
    /// clears it.
    /// </summary>
    private bool _checked;

    Color disabledColor;
    Color enabledColor;
    Color checkColor;
    float _zPos;
    float currentZDist;
    Transform refTransform;

    

    private bool _animating;
    private float texCutOff;
    private float effectRadius;
    private float _curveStep;
    private float localScale;
    float animateSpeed =3f;

    private bool _isMoving;
    void Awake() {
        _zPos =transform.position.z;
        // Needs a scene object named Ball_AI; without it this line throws and SetLevelReq has
        // nothing to face.
        refTransform = GameObject.Find("Ball_AI").transform;
    }

    public void SetLevelReq(AroLevelRequirement r) {
        Vector3 refPosition = refTransform.position;
        localScale = r.GetScale();
        // Giving the target this object's own height makes LookAt turn the object only around the
        // vertical axis.
        refPosition.y = transform.position.y;
        transform.LookAt(refPosition);
        _checked = false;
        mat = GetComponent<Renderer>().material;
        this.req = r;
        disabledColor = new Color(1,1,1,1f);
        enabledColor = new Color(0, 1, 0, 1);
        checkColor = new Color(1,194 / 255f,0,1);
    }

    internal void RestartRequirement() {
        mat.SetColor("_Color", disabledColor);
    }

    void OnTriggerEnter(Collider other) {
        if (!_checked && other.CompareTag("Ball")) {
            _animating = true;
            AnimateAro();
            req.BallPassedReq();
            _checked = true;
        }

    }

    void Update() {
        if (_animating) {
            // Two phases at animateSpeed 3: the cutoff falls from 1 to 0 in about a third of a
            // second, then the radius falls from 0.85 at one unit per second, which takes about
            // 0.85 s, and the animation stops.
            if (texCutOff > 0) {
                texCutOff -= Time.deltaTime*animateSpeed;
                mat.SetFloat("_TexCutoff", texCutOff);
            } else {
                effectRadius -= Time.deltaTime;
                mat.SetFloat("_EffectRadius", effectRadius);
                if (effectRadius <= 0){
                    _animating = false;
                }
            }
        }
    }

    internal void ResetRequirement() {
        texCutOff = 1;
        effectRadius = 0.85f;
        transform.localScale = Vector3.one*localScale;
        _checked = false;
        _animating = false;
        mat.SetColor("_Color", disabledColor);
        mat.SetFloat("_TexCutoff", texCutOff);
        mat.SetFloat("_EffectRadius", effectRadius);
        req.ResetRequirement();
    }

    void AnimateAro(){
        StartCoroutine(Animate());
    }

    IEnumerator Animate(){
        float lerp =0;
        do{
            yield return new WaitForEndOfFrame();
            lerp +=Time.deltaTime*animateSpeed;
            // Lerp clamps its factor, so once lerp reaches 1 the scale is exactly zero and the
            // loop ends.
            transform.localScale = Vector3.Lerp(Vector3.one*localScale, Vector3.zero,lerp);
        }while (lerp<1);
    }

}
