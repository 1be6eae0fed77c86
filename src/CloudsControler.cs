/*
 * Keeps a fixed pool of cloud sprites drifting left across the camera view and, while shadows are
 * on, repeatedly dims and restores the scene light. Awake builds the pool, and Init must run after
 * it to scatter the clouds and set their starting looks. Each Process call then moves clouds that
 * passed the left edge to beyond the right edge, with a new height, speed, tint and scale.
 */
using UnityEngine;
using DG.Tweening;

public class CloudsControler : MonoBehaviour {

    #region fields
    float min_a = 0.7f;
    float max_a = 0.9f;
    public float min_velocity = 0.1f;
    public float max_velocity = 1f;
    public float min_y = 2.5f;
    public float max_y = 7f;

    public float left_margin = 5f;
    public float right_margin = 5f;    
    public float offset_range = 10f;

    public Transform ActionCamera;
    public Light GeneralLight;
    public Transform ParentObj;

    public GameObject[] CloudPrefabs;
    public int CloudsCount;
    
    Rigidbody2D[] Clouds_RigidB;
    Transform[] Clouds_Transform;
    SpriteRenderer[] Clouds_Renderer;

    float LeftBound;
    float ScreenHalfWidth;    
    float SavedSunIntensity;
    bool Shadow;
    bool ShadowEnabled;

    Vector2 CloudsScale;

    Vector3 tmpV3;
    Color CloudsColor;
    Color tmpCol;

    Sequence SunSeq;
    
    #endregion
    /// <summary>
    /// With defaultPos false the pos argument is ignored and the prefab's own position is used;
    /// each copy is parented under ParentObj.
    /// </summary>
    GameObject CreateGameObject(GameObject obj, bool defaultPos = true, Vector3 pos = default(Vector3)) {
        if(!defaultPos) pos = obj.transform.position;
        GameObject tmpObj = Instantiate(obj, pos, Quaternion.identity) as GameObject;
        tmpObj.transform.parent = ParentObj;
        return tmpObj;
    }
    void Awake() {
        // init Clouds
        Clouds_Transform = new Transform[CloudsCount];
        Clouds_RigidB = new Rigidbody2D[CloudsCount];
        Clouds_Renderer = new SpriteRenderer[CloudsCount];
        for(int i = 0; i < CloudsCount; i++) {
            Clouds_Transform[i] = CreateGameObject(CloudPrefabs[Random.Range(0, CloudPrefabs.Length)]).transform;
            Clouds_RigidB[i] = Clouds_Transform[i].GetComponent<Rigidbody2D>();
            Clouds_Renderer[i] = Clouds_Transform[i].GetComponent<SpriteRenderer>();
        }
    }
    // first init
    public void Init() {
        // get screen width
        ScreenHalfWidth = GetScreen.width / 2f;
        
        RepositionCloud(-1);     
        SetCloudSpeed(-1);
        // On a fresh instance the stored color, scale and shadow flag still hold their zero
        // defaults, so this first call differs from them and is applied in full.
        SetCloudsParams(Color.white, Vector2.one, true);
    }
    public void SetCloudsParams(Color col, Vector2 scale, bool shadow, float transitionTime = 0) {
        if(CloudsColor != col || CloudsScale != scale || ShadowEnabled != shadow) {
            CloudsColor = col;
            CloudsScale = scale;
            // This block runs only when an input changed. Killing the running dip and resetting
            // Shadow lets the next CloudsShadow call start a fresh cycle, or no cycle if shadows
            // are now off.
            Shadow = ShadowEnabled = shadow;
            if(SunSeq != null) SunSeq.Kill();
            tmpCol = CloudsColor;
            for(int i = 0; i < Clouds_Renderer.Length; i++) {            
                ColorClouds(i, transitionTime);
                ScaleClouds(i, transitionTime);            
            }
        }
    }
    public void Process() {
        // calc left bound
        LeftBound = ActionCamera.position.x - ScreenHalfWidth - left_margin;

        // if some clouds leaves the screen left bound - move to right
        for(int i = 0; i < Clouds_RigidB.Length; i++) {
            // Example: camera at x 0, half width 8 and left_margin 5 give LeftBound -13; a cloud
            // at -13.5 moves to an x between 13 and 23 when right_margin is 5 and offset_range is
            // 10.
            if(Clouds_Transform[i].position.x < LeftBound) {
                RepositionCloud(i);
                SetCloudSpeed(i);
                ColorClouds(i, 0);
                ScaleClouds(i, 0);
            }
        }

        CloudsShadow();
    }

    void CloudsShadow() {
        if(Shadow) {
            // Shadow works as a latch: it is cleared here and set again only on completion, so a
            // new dip starts only after the last one ends.
            Shadow = false;
            SavedSunIntensity = GeneralLight.intensity;
            SunSeq = DOTween.Sequence();
            // Dims to 65–80% of the saved intensity over 4 or 5 seconds (the int Random.Range
            // excludes 6), returns over 4 or 5 more seconds, then waits 0.5 to 1 second.
            SunSeq.Append(GeneralLight.DOIntensity(Random.Range(SavedSunIntensity * 0.65f,     SavedSunIntensity * 0.8f), Random.Range(4,6)));
            SunSeq.Append(GeneralLight.DOIntensity(SavedSunIntensity, Random.Range(4,6)));
            SunSeq.AppendInterval(Random.Range(0.5f, 1f));
            SunSeq.OnComplete(()=> Shadow = true);
        }       
    }

    void ScaleClouds(int index, float transitionTime = 0) {
        // Uniform scale drawn with CloudsScale.x as the lower bound and CloudsScale.y as the upper
        // bound.
        if(transitionTime > 0) Clouds_Transform[index].DOScale(Vector3.one * Random.Range(CloudsScale.x, CloudsScale.y), transitionTime);
        else Clouds_Transform[index].localScale = Vector3.one * Random.Range(CloudsScale.x, CloudsScale.y);
    }
    void RepositionCloud(int index) {
        if(index < 0) {            
            // minX adds left_margin, so the first scatter starts inside the left edge, while maxX
            // reaches the farthest point a recycled cloud can get.
            float minX = ActionCamera.position.x - ScreenHalfWidth + left_margin;
            float maxX = ActionCamera.position.x + ScreenHalfWidth + right_margin + offset_range;
            foreach(Transform T in Clouds_Transform) {
                tmpV3 = T.position;
                tmpV3.x = Random.Range(minX, maxX);
                tmpV3.y = Random.Range(min_y, max_y);
                T.position = tmpV3;
            }
        }
        else {
            tmpV3 = Clouds_Transform[index].position;
                tmpV3.x = ActionCamera.position.x + ScreenHalfWidth + right_margin + Random.Range(0f, offset_range);
                tmpV3.y = Random.Range(min_y, max_y);
                Clouds_Transform[index].position = tmpV3;
        }
    }
    void SetCloudSpeed(int index) {
        if(index < 0)
            foreach(Rigidbody2D R in Clouds_RigidB)
                R.velocity = Vector3.left * Random.Range(min_velocity, max_velocity);
        else        
            Clouds_RigidB[index].velocity = Vector3.left * Random.Range(min_velocity, max_velocity);
    }
    public void ColorClouds(int index, float transitionTime = 0) {
        tmpCol = CloudsColor;
        // A fresh alpha on every call gives each cloud its own opacity, whatever the alpha of the
        // shared color.
        tmpCol.a = Random.Range(min_a, max_a);
        if(transitionTime > 0) Clouds_Renderer[index].DOColor(tmpCol, transitionTime);
        else Clouds_Renderer[index].color = tmpCol;
    }
}
