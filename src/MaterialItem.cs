/*
 * Fills a summary card from a FurnitureOperateScheme: the furniture thumbnail, name, code and
 * size, a whole-or-part label, and swatches for the chosen colour and texture. Awake looks up the
 * widgets, and assigning FurnitureOperateScheme writes them all at once, so the assignment must
 * come after Awake. Labels are set immediately, while the images are applied in thumbnail
 * callbacks.
 */
using com.quavalia.fenmero;
using UnityEngine;
using ViewFrame;

public class MaterialItem : MonoBehaviour
{
    #region Private Property
    private UITexture mFurnitureTexture;
    private UILabel mFurnitureLabel;
    private UILabel mFurnitureCode;
    private UILabel mFurnitureSize;
    private UISprite mUnitSprit;
    private UILabel mWholeLabel;
    private UISprite mColorMaterial;
    private UILabel mColorLabel;
    private UITexture mTextureMaterial;
    private UILabel mTextureLabel;
    private UILabel mPriceLabel;
    private FurnitureOperateScheme scheme;
    #endregion

    #region Public Property
    public FurnitureOperateScheme FurnitureOperateScheme
    {
        get
        {
            return this.scheme;
        }
        set
        {
            // The scheme is stored before the widgets are filled, so the getter returns it even
            // while thumbnail callbacks are still pending.
            this.scheme = value;
            InitFurnitureOperateScheme(value);
        }
    }
    #endregion

    #region MonoBehaviour Callback
    void Awake()
    {
        InitWidgets();
    }
    #endregion

    #region Private Member Function
    /// <summary>
    /// Each widget is found by child name. The name, whole/part, colour and texture labels are the
    /// first UILabel found under their image or sprite.
    /// </summary>
    private void InitWidgets()
    {
        mFurnitureTexture = GameUtility.FindChild(this.transform, "FurnitureTexture").GetComponent<UITexture>();
        if (mFurnitureTexture != null)
        {
            mFurnitureLabel = mFurnitureTexture.GetComponentInChildren<UILabel>();
        }
        mFurnitureCode = GameUtility.FindChild(this.transform, "FurnitureCode").GetComponent<UILabel>();
        mFurnitureSize = GameUtility.FindChild(this.transform, "FurnitureSize").GetComponent<UILabel>();
        mUnitSprit = GameUtility.FindChild(this.transform, "UnitSprit").GetComponent<UISprite>();
        if (mUnitSprit != null)
        {
            mWholeLabel = mUnitSprit.GetComponentInChildren<UILabel>();
        }
        mColorMaterial = GameUtility.FindChild(this.transform, "ColorMaterial").GetComponent<UISprite>();
        if (mColorMaterial != null)
        {
            mColorLabel = mColorMaterial.GetComponentInChildren<UILabel>();
        }
        mTextureMaterial = GameUtility.FindChild(this.transform, "TextureMaterial").GetComponent<UITexture>();
        if (mTextureMaterial != null)
        {
            mTextureLabel = mTextureMaterial.GetComponentInChildren<UILabel>();
        }
        mPriceLabel = GameUtility.FindChild(transform, "PriceLabel").GetComponent<UILabel>();
    }

    /// <summary>
    /// The scheme and its FurnitureItemModel must be non-null. ColorMaterial, TextureMaterial and
    /// FurnitureTypeItemModel may each be null.
    /// </summary>
    private void InitFurnitureOperateScheme(FurnitureOperateScheme scheme)
    {
        //初始化家具
        FurnitureItemModel furniture = scheme.FurnitureItemModel;
        // A null thumbnail falls back to Global.Thumbnail; otherwise the texture is passed to
        // AdjustImageSize with 90.
        furniture.GetThumbnail((Texture2D tex) =>
        {
            if (tex == null)
            {
                mFurnitureTexture.mainTexture = Global.Thumbnail;
            }
            else
            {
                GameUtility.AdjustImageSize(90, tex, mFurnitureTexture);
            }
        });
        mFurnitureLabel.text = furniture.model_name;
        mFurnitureCode.text = furniture.code;
        // Each null or empty dimension is shown as "0".
        string width = furniture.width;
        if (string.IsNullOrEmpty(width))
        {
            width = "0";
        }
        string depth = furniture.depth;
        if (string.IsNullOrEmpty(depth))
        {
            depth = "0";
        }
        string height = furniture.height;
        if (string.IsNullOrEmpty(height))
        {
            height = "0";
        }
        //先长 后宽 最后高
        string size = string.Format("长 {0}mm x 宽 {1}mm x 高 {2}mm ", depth, width, height);
        mFurnitureSize.text = size;
        FurnitureTypeItemModel type = scheme.FurnitureTypeItemModel;
        if (type != null)
        {
            // Compares against lowercased enum names; FurnitureType.WHOLE, for example, gives
            // "whole". A "unit" type or any unmatched string leaves mWholeLabel with its previous
            // text.
            if (type.type.Equals(FurnitureType.WHOLE.ToString().ToLower()))
            {
                mWholeLabel.text = "整体";
            }
            else if (type.type.Equals(FurnitureType.LOCAL.ToString().ToLower()))
            {
                mWholeLabel.text = "部件";
            }
            else if (type.type.Equals(FurnitureType.UNIT.ToString().ToLower()))
            {
            }
        }
        //初始化材质
        MaterialItemModel colorMaterial = scheme.ColorMaterial;
        // The colour swatch appears only when a colour string is present, and ShaderUtility turns
        // that hex string into the sprite colour.
        if (colorMaterial != null && !string.IsNullOrEmpty(colorMaterial.color))
        {
            mColorMaterial.gameObject.SetActive(true);
            mColorMaterial.color = ShaderUtility.HexToColor(colorMaterial.color);
             mColorLabel.text = colorMaterial.pic_name;
        }
        else
        {            
            // The swatch is hidden here and shown again above when a card reused for a later
            // scheme gets a colour.
            mColorMaterial.gameObject.SetActive(false);
        }

        MaterialItemModel textureMaterial = scheme.TextureMaterial;
        // The texture swatch shows only when a texture was picked. Its label is set at once, and
        // its image is set when the thumbnail callback runs.
        if (textureMaterial != null)
        {
            mTextureMaterial.gameObject.SetActive(true);
            textureMaterial.GetThumbnail((Texture2D tex) =>
            {
                if (tex == null)
                {
                    mTextureMaterial.mainTexture = Global.Thumbnail;
                }
                else
                {
                    GameUtility.AdjustImageSize(90, tex, mTextureMaterial);
                }
            });
            mTextureLabel.text = textureMaterial.pic_name;
        }
        else
        {
            mTextureMaterial.gameObject.SetActive(false);
        }

    }
    #endregion
}
