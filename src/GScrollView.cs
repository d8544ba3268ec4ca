/*
 * Runs a drag-scrollable panel of textured buttons drawn with Unity's immediate-mode GUI.
 * AddButton stores buttons and grows a bounding rect in content coordinates. Update turns mouse
 * drags into a scroll offset, keeps a smoothed velocity so the content coasts after release, and
 * clamps the offset to the borders. A press and release on the same button that moves only a short
 * distance calls its listener. OnGUI draws an optional parallax background, then each visible
 * button with its images and texts shifted by the offset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
	
public class GScrollView : MonoBehaviour {
	/// <summary>
	/// Click threshold as a fraction of screen width; on a 1000-pixel-wide screen the pointer must
	/// move under 50 pixels.
	/// </summary>
	const float NormalizedPressedDist = 0.05f;
	public Vector2 mScrollOffset;

	public Texture mBackground;

	public float mBackgroundHeight;
	public float mBackgroundWidth;

	float mBorderDistTopBottom;
	float mBorderDistLeft;
	float mBorderDistRight;

	public class Image {
		public Rect mRect;
		public Texture mTexture;
		public Color mColor;
		public Image(Rect rect, Texture texture) {
			mRect = rect;
			mTexture = texture;
			mColor = Color.white;
		}		
	}

	public class Text {
		public string mText;
		public GUIStyle mStyle;
		public Rect mRect;
	}
	
	public class ScrollButton {
		public Rect mRect;
		public Texture mTexture;
		public Color mColor;
		public List<Text> mTexts;
		public List<Image> mImages;
		
		public ScrollButtonClickListener mListener;

		public ScrollButton(Rect rect, Texture texture, ScrollButtonClickListener listener) {
			mColor = Color.white;
			mRect = rect;
			mTexture = texture;
			mListener = listener;
			mTexts = new List<Text>();
			mImages = new List<Image>();
		}
	}
	
	public interface ScrollButtonClickListener {
		void ScrollButtonClicked(ScrollButton b);
	}
	List<ScrollButton> mButtons;
	/// <summary>
	/// Starts as a zero rect, so the union always includes the origin: one button at
	/// (100,100,50,50) gives bounds (0,0) to (150,150).
	/// </summary>
	Rect mBoundings;
	Vector2 mDownMousePos;
	Vector2 mDownScrollOffset;
	ScrollButton mDownButton;

	public void SetBorderDist(float topbottom, float left, float right) {
		mBorderDistTopBottom = topbottom;
		mBorderDistLeft = left;
		mBorderDistRight = right;
	}

    public float GetTopBottomBorderDist()
    {
        return mBorderDistTopBottom;
    }

	/// <summary>
	/// The list is created here, so AddButton fails if it is called before Awake.
	/// </summary>
	void Awake() {
		mButtons = new List<ScrollButton>();
	}
	
	public ScrollButton AddButton(Rect rect, Texture texture, ScrollButtonClickListener listener) {
		mBoundings.xMax = Mathf.Max(mBoundings.xMax, rect.xMax);
		mBoundings.yMax = Mathf.Max(mBoundings.yMax, rect.yMax);
		mBoundings.xMin = Mathf.Min(mBoundings.xMin, rect.xMin);
		mBoundings.yMin = Mathf.Min(mBoundings.yMin, rect.yMin);

		ScrollButton b = new ScrollButton(rect, texture, listener);
		mButtons.Add(b);
		
		return b;
	}
	
	void Start() {
	}
	
	Vector2 mVelocity;
	
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			mDownMousePos = Input.mousePosition;
			// The y value is negated to match GUI coordinates, where y grows downward, so the
			// content follows the pointer.
			mDownMousePos.y = - mDownMousePos.y;
				
			mDownScrollOffset = mScrollOffset;		
			mDownButton = GetTouchedButton();
		}
		
		if (Input.GetMouseButtonUp(0) && mDownButton != null) {
			Vector2 upmousepos = Input.mousePosition;
			upmousepos.y = -upmousepos.y;
		
			float dist = Vector2.Distance(upmousepos, mDownMousePos) / Screen.width;
			if (dist < NormalizedPressedDist && GetTouchedButton() == mDownButton && mDownButton.mListener != null) {
				mDownButton.mListener.ScrollButtonClicked(mDownButton);
			}
			
			mDownButton = null;
		}
		
		if (Input.GetMouseButton(0)) {
			Vector2 inputpos = Input.mousePosition;
			inputpos.y = -inputpos.y;
		
			Vector2 mouseDelta = inputpos - mDownMousePos;
			// Converts screen pixels into GUI units.
			mouseDelta = mouseDelta / Screen.width * MainScript.GUIWidth();
				
			Vector2 scrollOffset = mDownScrollOffset + mouseDelta;
			
			if (Time.deltaTime > 0) {
				// Moving average of drag speed that keeps 85% of the old value and takes 15% from
				// this frame.
				mVelocity = mVelocity * 0.85f + 0.15f * ((scrollOffset - mScrollOffset) / Time.deltaTime);
			}
			
			mScrollOffset = scrollOffset;
		} else {
			float deltaTime = Time.deltaTime;
			// The decay factor is 1 - 3*dt, so capping dt at 0.3 keeps it at 0.1 or more and stops
			// the velocity from flipping sign after a long frame.
			if (deltaTime > 0.3f) {
				deltaTime = 0.3f;
			}

			mVelocity = mVelocity - mVelocity * 3.0f * deltaTime;
			mScrollOffset = mScrollOffset + mVelocity * Time.deltaTime;
		}
		
		// The left-edge check runs after this one, so content narrower than the view ends up
		// aligned to the left border.
		if (mScrollOffset.x + mBoundings.xMax < MainScript.GUIWidth() - mBorderDistRight) {
			mScrollOffset.x = MainScript.GUIWidth() - mBorderDistRight - mBoundings.xMax;
			mVelocity.x = 0;
		}
		if (mScrollOffset.x + mBoundings.xMin > mBorderDistLeft) {		
			mScrollOffset.x = mBorderDistLeft - mBoundings.xMin;
			mVelocity.x = 0;
		}
		
		if (mScrollOffset.y + mBoundings.yMax < MainScript.GUIHeight() - mBorderDistTopBottom) {
			mScrollOffset.y = MainScript.GUIHeight() - mBorderDistTopBottom - mBoundings.yMax;
			mVelocity.y = 0;
		}
		if (mScrollOffset.y + mBoundings.yMin > mBorderDistTopBottom) {
			mScrollOffset.y = mBorderDistTopBottom - mBoundings.yMin;
			mVelocity.y = 0;
		}
	}
	
	/// <summary>
	/// Maps the pointer into content coordinates by scaling to GUI units, flipping y and removing
	/// the offset; the earliest added button that matches wins.
	/// </summary>
	ScrollButton GetTouchedButton() {
		Vector2 pos = Input.mousePosition;
		pos *= MainScript.GUIWidth() / Screen.width;
		
		pos.y = MainScript.GUIHeight() - pos.y;
		pos -= mScrollOffset;
		
		foreach (ScrollButton b in mButtons) {
			if (b.mRect.Contains(pos)) {
				return b;
			}
		}
		return null;
	}
	
	void OnGUI () {		
		GUI.depth = 9;
		
		MainScript.SetGUIMatrix();
		
		Rect r = new Rect();
		
		if (mBackground != null) {
    		// The value is 0 with the content at the top and about -1 at the bottom when yMin is
    		// 0, so ypos runs from 0 to -(mBackgroundHeight - GUIHeight) and the background
    		// scrolls more slowly than the buttons.
    		float norm = (mScrollOffset.y - mBorderDistTopBottom) / (mBoundings.height + 2 * mBorderDistTopBottom - MainScript.GUIHeight());
			
			float width = mBackgroundWidth;
			float ypos = norm * (mBackgroundHeight - MainScript.GUIHeight());
			GUI.DrawTexture(new Rect((MainScript.GUIWidth() - width) * 0.5f, ypos, width, mBackgroundHeight), mBackground);
		}
		
		foreach (ScrollButton b in mButtons) {
			r = b.mRect;
			
			r.x += mScrollOffset.x;
			r.y += mScrollOffset.y;

			// Skips buttons that lie wholly outside the GUI area.
			if (r.xMax < 0) {
				continue;
			}
			if (r.xMin > MainScript.GUIWidth()) {
				continue;
			}
			if (r.yMax < 0) {
				continue;
			}
			if (r.yMin > MainScript.GUIHeight()) {
				continue;
			}
		
			GUI.color = b.mColor;
			GUI.DrawTexture(r, b.mTexture);
			
			Rect imageRect = new Rect();
			foreach (Image image in b.mImages) {
				imageRect = image.mRect;
				
				// Image and text rects are relative to the top-left of their button.
				imageRect.x += r.x;
				imageRect.y += r.y;
				
				GUI.color = image.mColor;
				GUI.DrawTexture(imageRect, image.mTexture);
			}
		
			// Resets the tint so texts do not take the last image's color.
			GUI.color = Color.white;

			Rect textRect = new Rect();
			foreach (Text text in b.mTexts) {
				textRect = text.mRect;
				
				textRect.x += r.x;
				textRect.y += r.y;
				
			
				MainScript.DrawShadowedGUILabel(textRect, text.mText, text.mStyle, 2);
			}
		}
		
		MainScript.ResetGUIMatrix();
	}
}
