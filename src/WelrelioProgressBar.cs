/*
 * Sets the Bar sprite's width to the given fraction of the space inside the Border sprite. The
 * sizes are read from Border on the first Percentage set.
 */
using UnityEngine;

public class WelrelioProgressBar : MonoBehaviour
{
	private tk2dSlicedSprite borderSprite;
	private tk2dSlicedSprite BorderSprite {
		get {
			if (this.borderSprite == null) {
				this.borderSprite = UIHelper.SearchComponent<tk2dSlicedSprite>(this.gameObject, "Border");
			}
			return this.borderSprite;
		}
	} 
	
	private tk2dSlicedSprite barSprite;
	private tk2dSlicedSprite BarSprite {
		get {
			if (this.barSprite == null) {
				this.barSprite = UIHelper.SearchComponent<tk2dSlicedSprite>(this.gameObject, "Bar");
			}
			return this.barSprite;
		}
	}
	
	/// <summary>
	/// Starts at 1, so setting 1 first runs Init but returns before any resize.
	/// </summary>
	private float percentage = 1f;
	public float Percentage {
		get {
			return this.percentage;
		}
		set {
			if (! inited) {
				Init();
			}
			if (this.percentage == value) {
				return;
			}
			this.percentage = value;
			// The width is truncated, then raised to at least 14. With a border 204 wide,
			// maxBarWidth is 200; 0.5 gives 100, and 0.05 gives 10, which becomes 14.
			int width = (int)(this.maxBarWidth * this.percentage);
			
			if (width < 14) {
				width = 14;
			}
			
			// The sprite's dimensions are reassigned only when the width actually changes.
			if (this.barDimension.x != width) {
				this.barDimension.x = width;
				this.barSprite.dimensions = this.barDimension;
			}
		}
	}
	
	private bool inited = false;
	private int maxBarWidth;
	private Vector2 barDimension;
	
	private void Init() {
		// The bar is 4 units smaller than the border in each dimension.
		this.maxBarWidth = (int)(this.BorderSprite.dimensions.x - 4);
		this.barDimension = new Vector2(this.maxBarWidth, this.BorderSprite.dimensions.y - 4);
		
		if (null == this.barSprite) {
			this.barSprite = UIHelper.SearchComponent<tk2dSlicedSprite>(this.gameObject, "Bar");
		}
			
		this.inited = true;
	}
}
