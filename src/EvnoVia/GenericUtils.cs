/*
 * Static helpers that build a dotted hierarchy path, convert world, screen and viewport points
 * into canvas-centred coordinates, and resample a texture at a new scale with one of three
 * filters. They also lay out an illustrated page of text blocks, link widgets and an image, and
 * parse enum names. The canvas helpers all go through ViewportToCanvasPosition. Page layout relies
 * on creation order, because each new child is placed last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia {
	public static class GenericUtils {
		/// <summary>
		/// Chooses how ResizeTexture samples the source for each output pixel.
		/// </summary>
		public enum image_filter_type {
			IMAGE_FILTER_NEAREST = 0,
			IMAGE_FILTER_BILINEAR = 1,
			IMAGE_FILTER_AVERAGE = 2
		}

        /// <summary>
        /// Walks up to the root, putting a dot before each name, so child B of root A gives ".A.B".
        /// </summary>
        public static string GetGameObjectPath( GameObject obj )
        {
            string path = "." + obj.name;
            while( obj.transform.parent != null )
            {
                obj = obj.transform.parent.gameObject;
                path = "." + obj.name + path;
            }

            return path;
        }

		public static Vector2 WorldToCanvasPosition( Vector3 worldPos, RectTransform canvasRectTransform ) {
			// Projects through the camera tagged MainCamera, so such a camera must exist.
			Vector2 viewportPosition = UnityEngine.Camera.main.WorldToViewportPoint( worldPos );
			return ViewportToCanvasPosition( viewportPosition, canvasRectTransform );
		}

		public static Vector2 ScreenToCanvasPosition( Vector3 screenPos, RectTransform canvasRectTransform ) {
			Vector2 viewportPosition = UnityEngine.Camera.main.ScreenToViewportPoint( screenPos );
			return ViewportToCanvasPosition( viewportPosition, canvasRectTransform );
		}

		/// <summary>
		/// Scales 0..1 viewport coordinates by the canvas size and subtracts half of it, giving
		/// positions relative to the canvas centre. With an 800x600 canvas, (0.5,0.5) gives (0,0)
		/// and (1,0) gives (400,-300).
		/// </summary>
		public static Vector2 ViewportToCanvasPosition( Vector2 viewportPos, RectTransform canvasRectTransform ) {
			return new Vector2(
				viewportPos.x * canvasRectTransform.sizeDelta.x - canvasRectTransform.sizeDelta.x * 0.5f,
				viewportPos.y * canvasRectTransform.sizeDelta.y - canvasRectTransform.sizeDelta.y * 0.5f
			);
		}

		public static Texture2D ResizeTexture (Texture2D pSource, image_filter_type pFilterMode, float pScale) {
			int i;

			// GetPixels needs a readable source texture. The pixels are read once and indexed row
			// by row from the bottom-left.
			Color[] texColors = pSource.GetPixels();
			Vector2	sourceSize = new Vector2( pSource.width, pSource.height );

			// Each output dimension is rounded, so 100x60 at scale 0.5 gives 50x30.
			float wx = Mathf.RoundToInt( pSource.width * pScale );
			float wy = Mathf.RoundToInt( pSource.height * pScale );
			Texture2D newTexture = new Texture2D((int)wx,(int)wy,TextureFormat.RGBA32,false);
			int count = (int)wx *(int)wy;
			Color[] colors = new Color[count];
			// Counts source pixels per output pixel and is used only as the box width for
			// averaging.
			Vector2 ratio = new Vector2( sourceSize.x / wx, sourceSize.y / wy );
			Vector2	u = new Vector2();

			for(i=0;i<count;i++){
				// Recovers the column and row from the flat index, then maps them into source
				// pixel space. In the 100-to-50 example, column 10 samples source x 20.
				float x = ( i % wx );
				float y = Mathf.Floor( i / wx );
				u.x = x / wx * sourceSize.x;
				u.y = y / wy * sourceSize.y;

				if ( pFilterMode == image_filter_type.IMAGE_FILTER_NEAREST ) {
					u.x = Mathf.Min( Mathf.Round( u.x ), sourceSize.x - 1 );
					u.y = Mathf.Min( Mathf.Round( u.y ), sourceSize.y - 1 );
					// Nearest mode takes the rounded source pixel.
					int targetPixel = (int)(u.y * sourceSize.x + u.x);
					colors[i] = texColors[targetPixel];
				} else if ( pFilterMode == image_filter_type.IMAGE_FILTER_BILINEAR ) {
					// Bilinear mode blends the four surrounding source pixels by the fractional
					// parts of the source position.
					float xFrac = u.x - Mathf.Floor( u.x );
					float yFrac = u.y - Mathf.Floor( u.y );
					float xCeil = Mathf.Min( Mathf.Ceil( u.x ), sourceSize.x - 1 );
					float yCeil = Mathf.Min( Mathf.Ceil( u.y ), sourceSize.y - 1 );
					int pixel00 = (int)(Mathf.Floor( u.y ) * sourceSize.x + Mathf.Floor( u.x ));
					int pixel10 = (int)(Mathf.Floor( u.y ) * sourceSize.x + xCeil);
					int pixel01 = (int)(yCeil * sourceSize.x + Mathf.Floor( u.x ));
					int pixel11 = (int)(yCeil * sourceSize.x + xCeil);
					colors[i] = Color.Lerp( Color.Lerp( texColors[pixel00], texColors[pixel10], xFrac ), Color.Lerp( texColors[pixel01], texColors[pixel11], xFrac ), yFrac );

				} else if ( pFilterMode == image_filter_type.IMAGE_FILTER_AVERAGE ) {

					// Average mode takes a box ratio pixels wide, centred on the sample point and
					// clamped to the source. At ratio 2, x 20 covers columns 19 and 20.
					int xFrom = (int)Mathf.Max( Mathf.Floor( u.x - ratio.x * 0.5f ), 0 );
					int xTo = (int)Mathf.Min( Mathf.Ceil( u.x + ratio.x * 0.5f ), sourceSize.x );
					int yFrom = (int)Mathf.Max( Mathf.Floor( u.y - ratio.y * 0.5f ), 0 );
					int yTo = (int)Mathf.Min( Mathf.Ceil( u.y + ratio.y * 0.5f ), sourceSize.y );

					Color resultColor = new Color();
					float pixelCount = 0f;
					for ( int tmp_y = yFrom; tmp_y < yTo; tmp_y++ ) {
						for ( int tmp_x = xFrom; tmp_x < xTo; tmp_x++ ) {
							resultColor += texColors[(int)(tmp_y * sourceSize.x + tmp_x)];
							pixelCount += 1f;
						}
					}

					// Dividing by the pixel count averages all four channels, alpha included.
					colors[i] = resultColor / pixelCount;
				}
			}

			// Apply uploads the new pixels, and the result is an RGBA32 texture without mipmaps.
			newTexture.SetPixels( colors );
			newTexture.Apply();

			return newTexture;
		}

		/// <summary>
		/// Splits the text into two parts at a blank line. Each part becomes text blocks, with a
		/// link widget for each tagged link, and the named image goes between the parts. Everything
		/// is appended in reading order under the scroll content.
		/// </summary>
		public static void GeneratePageContent( string text, string imageName, Text contentTextPrefab, Image contentImagePrefab, TextLink textLinkPrefab, RectTransform scrollRectContentTransform ) {
			string[] splitContent = new string[2];
			// The split is at the first blank line at or after a quarter of the text's length, so
			// the text must contain one there.
			int i = text.IndexOf( "\n\n", Mathf.CeilToInt( text.Length * 0.25f ) );
			splitContent[0] = text.Substring( 0, i );
			splitContent[1] = text.Substring( i + 2 );

			for ( int ii = 0; ii < splitContent.Length; ii++ ) {
				// check for and extract links
				int nextContentStart = 0;
				int textLinkStart = splitContent[ii].IndexOf( "[link", nextContentStart );

				// Each pass emits the text before the link, then the link itself, and resumes
				// after its closing tag.
				while ( textLinkStart >= 0 ) {
					// parse content up until next link
					Text contentText = Object.Instantiate( contentTextPrefab );
					contentText.text = splitContent[ii].Substring( nextContentStart, textLinkStart - nextContentStart );
					contentText.transform.SetParent( scrollRectContentTransform.transform, false );
					contentText.transform.localScale = new Vector3( 1f, 1f, 1f );
					// Putting each new child last keeps the children in creation order.
					contentText.transform.SetSiblingIndex( scrollRectContentTransform.childCount - 1 );

					// parse link
					int linkPosition = textLinkStart + 11;
					// The reference starts 11 characters past the start of "[link" and stops two
					// characters before the first "]" after it. The description runs from that "]"
					// to "[/link]".
					string textLinkReference = splitContent[ii].Substring( linkPosition, splitContent[ii].IndexOf( "]", textLinkStart ) - 1 - linkPosition );
					linkPosition = splitContent[ii].IndexOf( "]", textLinkStart ) + 1;
					string textLinkDescription = splitContent[ii].Substring( linkPosition, splitContent[ii].IndexOf( "[/link]", textLinkStart ) - linkPosition );

					TextLink textLink = Object.Instantiate( textLinkPrefab );
					textLink.Init( textLinkDescription, textLinkReference );
					textLink.transform.SetParent( scrollRectContentTransform.transform, false );
					// Link widgets are scaled to three quarters of the text blocks' size.
					textLink.transform.localScale = new Vector3( 0.75f, 0.75f, 1f );
					textLink.transform.SetSiblingIndex( scrollRectContentTransform.childCount - 1 );

					// find next link
					nextContentStart = splitContent[ii].IndexOf( "[/link]", nextContentStart ) + 7;
					textLinkStart = splitContent[ii].IndexOf( "[link", nextContentStart );
				}

				// create content from the remaining text
				Text remainingContentText = Object.Instantiate( contentTextPrefab );
				remainingContentText.text = splitContent[ii].Substring( nextContentStart );
				remainingContentText.transform.SetParent( scrollRectContentTransform.transform, false );
				remainingContentText.transform.localScale = new Vector3( 1f, 1f, 1f );
				remainingContentText.transform.SetSiblingIndex( scrollRectContentTransform.childCount - 1 );

				// create image inbetween content
				if ( ii == 0 ) {
					Image contentImage = Object.Instantiate( contentImagePrefab );
					contentImage.sprite = Resources.Load<Sprite>( "images/" + imageName );
					contentImage.transform.SetParent( scrollRectContentTransform.transform, false );
					contentImage.transform.localScale = new Vector3( 1f, 1f, 1f );
					contentImage.transform.SetSiblingIndex( scrollRectContentTransform.childCount - 1 );
				}
			}
		}

        /// <summary>
        /// Creates an enum instance by parsing a string 
        /// </summary>
        /// <typeparam name="T">generic type</typeparam>
        /// <param name="s">string to parse enum from</param>
        /// <param name="ignoreCase">whether to ignore letter case in string parsing (default is true)</param>
        /// <returns>an enum instance of the passed generic type</returns>

        public static T ParseEnum<T>( string s, bool ignoreCase = true ) {
            // Enum.Parse throws if the string matches no member.
            return (T) System.Enum.Parse( typeof(T), s, ignoreCase );
        }
	}
}
