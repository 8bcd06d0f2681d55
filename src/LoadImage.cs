/*
 * Lets the user pick a gallery image through NativeGallery and shows it as a sprite. It then
 * scales and rotates two image components together. Every scale and rotate step applies the same
 * delta to imgHolder and windowsImg, so the two stay in step.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LoadImage : MonoBehaviour
{
    [SerializeField]
    private Image imgHolder;

    [SerializeField]
    private RawImage windowsImg;

    [SerializeField]
    private TextMeshProUGUI log;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// maxSize is passed to LoadImageAtPath to cap the texture size; the callback treats a null
    /// path as no selection and leaves the current sprite in place.
    /// </summary>
    public void PickImage(int maxSize)
     {
         NativeGallery.Permission permission = NativeGallery.GetImageFromGallery( ( path ) =>
         {
             log.text = "Image path: " + path;
             if( path != null )
             {
                 // Create Texture from selected image
                 Texture2D texture = NativeGallery.LoadImageAtPath( path, maxSize, makeReadable: true, generateMipmaps: false, linear: false );
                 if( texture == null )
                 {
                     // Overwrites the path message, so the log shows only this failure.
                     log.text = " \nCouldn't load texture from " + path;
                     return;
                 }

                // to load as 2D image.
                 imgHolder.sprite = Sprite.Create(texture, new Rect(0.0f,0.0f,texture.width,texture.height),new Vector2(0.5f,0.5f),100.0f);
                 imgHolder.preserveAspect = true;

             }

         }, "Select an image", "image/*" );
         log.text = "\nPermission result: " + permission;
         
     }

    public void imgScaleUp(){
        // The step is additive, not a ratio: a scale of 1 becomes 1.2, then 1.4.
        imgHolder.transform.localScale = imgHolder.transform.localScale + new Vector3(0.2f,0.2f,0.2f);
        windowsImg.transform.localScale = windowsImg.transform.localScale + new Vector3(0.2f,0.2f,0.2f);
    }

    public void imgScaleDown(){
        // Repeated calls go past zero into negative scale, which mirrors the image; for example,
        // 0.2 becomes 0, then -0.2.
        imgHolder.transform.localScale = imgHolder.transform.localScale - new Vector3(0.2f,0.2f,0.2f);
        windowsImg.transform.localScale = windowsImg.transform.localScale - new Vector3(0.2f,0.2f,0.2f);
    }

    public void rotateImg(){
        Vector3 rotat = new Vector3(0,0,90);
        // Each call turns both images a further 90 degrees about Z, so four calls bring them back
        // to the starting angle.
        imgHolder.transform.eulerAngles += rotat;
        windowsImg.transform.eulerAngles += rotat;
    }
}
