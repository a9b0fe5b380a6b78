/*
 * Plays reward animations: a puzzle piece, coin or fail item spins in over a rotating flash, then
 * settles onto a board of puzzle slots. SetPuzzle resets the objects, prepares each slot's images
 * from a bit array of unlocked pieces, and spins in a copy of the piece; the caller then runs one
 * of the StorePuzzle coroutines to move the piece, reveal the board and show the touch-to-continue
 * prompt. Continue zooms the puzzle out, hides everything and invokes OnComplete. AlphaList is the
 * state shared between SetUnlockPuzzle, which zeroes those images' alpha, and StorePuzzle, which
 * fades them back in.
 */
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util ;


using System.Collections.Generic ;
public class PuzzleAnima : MonoBehaviour 
{

	//UI For Animation
	public           RectTransform          Piece ;
	public           RectTransform          Flash ;
	public           RectTransform          Board ;
	public           RectTransform          TouchToContinue ;
	public           Text                   TouchToContinueText ;
	public           RectTransform          Puzzle;
	public           RectTransform          Background;

	//UI For Show Unlock Finished
	public           RectTransform          FullUnlock ;
	public           Image                  FullUnlockPreview ;


	/// <summary>
	/// Per-slot lists that share one index; SetUnlockPuzzle indexes each of them up to the bit
	/// array's count, and StorePuzzle indexes MaskingList up to OutlineList.Count, so each list
	/// must be at least that long.
	/// </summary>
	public List<Image> OutlineList ;
	public List<Image> BlackList ;
	public List<Image> PreviewList ;
	public List<Image> BackgroundList;
	public List<Image> MaskingList;


	//List For Store Unlocked Puzzle Piece
	List<bool>  PuzzlePieceUnlockedList ;



	/// <summary>
	/// Images set to alpha 0 by SetUnlockPuzzle and faded to 1 by StorePuzzle: the black cover of
	/// each locked slot, or the preview and background of each unlocked one.
	/// </summary>
	List<Image> AlphaList ;

	/// <summary>
	/// Must be assigned before Continue finishes, since it is invoked without a null check.
	/// </summary>
	public System.Action<bool> OnComplete;



	void Start()
	{
		Piece.gameObject.SetActive(false);
		Flash.gameObject.SetActive(false);
		Board.gameObject.SetActive(false);
		TouchToContinue.gameObject.SetActive(false);
		FullUnlock.gameObject.SetActive(false);
	}


	void Update()
	{
		if( Flash.gameObject.activeSelf )
		{
			// The flash turns 0.05 degrees per frame while active, so its speed follows the frame
			// rate.
			Flash.Rotate ( Vector3.forward , 0.05f );
		}
	}


	/// <summary>
	/// Reset runs first to cancel old tweens and restore scale, position and rotation before the
	/// new copy is parented and tweened.
	/// </summary>
	public void SetPuzzle( GameObject orignalPieces , System.Collections.BitArray bitArray , Sprite _PreviewSprite , ItemType itemType , float transitionTime = 0.5f )
	{
		Reset();
		SetUnlockPuzzle( bitArray , _PreviewSprite , itemType );

		//Create Prefab From Resource to Run Animation
		GameObject pieceCopy = Instantiate( orignalPieces );
		// The copy becomes child 0 of Piece, which the StorePuzzle coroutines and Continue later
		// destroy.
		pieceCopy.transform.SetParent ( Piece.transform ) ;
		pieceCopy.transform.localPosition = Vector3.zero ;
		pieceCopy.transform.localScale = Vector3.one ;

		// Piece grows to 2x and makes one full turn while the flash grows from 0.5 to 1, all over
		// transitionTime.
		LeanTween.scale ( Piece , new Vector3(2,2,2) , transitionTime ) ;
		LeanTween.scale ( Flash , new Vector3(1,1,1) , transitionTime ) ;
		LeanTween.rotateAround ( Piece , Vector3.forward , 360.0f , transitionTime) ;

	}

	void SetUnlockPuzzle( System.Collections.BitArray bitArray , Sprite _PreviewSprite , ItemType itemType  )
	{

		AlphaList = new List<Image>() ;
		Vector3 NewScale ;
		//Set Param When new Scale for Preview and showComplete itmes 
		NewScale = new Vector3() ;
		// Characters show at 0.625 scale; an item type not listed here keeps a zero scale.
		if (itemType == ItemType.EffectItem) {
			NewScale = Vector3.one;
		} else if (itemType == ItemType.StadiumItem) {
			NewScale = Vector3.one;
		} else if (itemType == ItemType.Character) {
			NewScale = new Vector3(0.625f, 0.625f, 0.625f);
		}

		for ( int i = 0 ; i < bitArray.Count ; i++ )
		{
			PreviewList[i].sprite = _PreviewSprite ;

			PreviewList[i].SetNativeSize();
			PreviewList[i].transform.localScale =NewScale;

			OutlineList[i].color = new Color( OutlineList[i].color.r , OutlineList[i].color.g , OutlineList[i].color.b , 0 ) ;

			// A false bit means a locked slot: its cover shows at alpha 0 and its background's
			// parent is hidden. A true bit hides the cover and shows the background with the
			// preview and background at alpha 0. For example, bits [true,false] add preview 0,
			// background 0 and black 1 to AlphaList.
			if ( bitArray[i] == false  )
			{
				BlackList[i].gameObject.SetActive( true ) ;
				BackgroundList[i].transform.parent.gameObject.SetActive( false ) ;

				BlackList[i].color = new Color( BlackList[i].color.r , BlackList[i].color.g , BlackList[i].color.b , 0 ) ;
				AlphaList.Add( BlackList[i] ) ;
			}
			else
			{
				BlackList[i].gameObject.SetActive( false ) ;
				BackgroundList[i].transform.parent.gameObject.SetActive( true ) ;

				PreviewList[i].color = new Color( PreviewList[i].color.r , PreviewList[i].color.g , PreviewList[i].color.b , 0 ) ;
				AlphaList.Add( PreviewList[i] ) ;

				BackgroundList[i].color = new Color( BackgroundList[i].color.r , BackgroundList[i].color.g , BackgroundList[i].color.b , 0 ) ;
				AlphaList.Add( BackgroundList[i] ) ;
			}

			// Masks start transparent here and StorePuzzle sets them opaque at once.
			MaskingList[i].color = new Color( MaskingList[i].color.r , MaskingList[i].color.g , MaskingList[i].color.b , 0 ) ;
		}
	}


	//Method Process After Play Finished
	public System.Collections.IEnumerator StorePuzzle( Vector3 pos , float DelayTime = 1.0f , float transitionTime = 0.5f )
	{
		// After the delay the piece shrinks back to 1x while moving to pos, and the prepared
		// images fade in over 60% of transitionTime, which is 0.3s with the default 0.5s.
		yield return new WaitForSeconds ( DelayTime ) ;
		LeanTween.scale ( Piece , new Vector3(1,1,1) , transitionTime ) ;
		LeanTween.move ( Piece , pos , transitionTime ) ;
		for ( int i = 0 ; i < AlphaList.Count  ; i++ )
		{
			LeanTween.alpha( AlphaList[i].rectTransform , 1 , transitionTime * 0.6f ) ;
		}

		for ( int i = 0 ; i < OutlineList.Count  ; i++ )
		{
			// Masks jump to opaque at once while the outlines fade in over the same 60% span.
			MaskingList[i].color = new Color( MaskingList[i].color.r , MaskingList[i].color.g , MaskingList[i].color.b, 1 ) ;
			LeanTween.alpha( OutlineList[i].rectTransform , 1 , transitionTime * 0.6f ) ;
		}
	}


	public System.Collections.IEnumerator StorePuzzleFail( float DelayTime = 0.7f , float transitionTime = 0.5f , string Message = "TRY AGAIN!" )
	{
		yield return new WaitForSeconds ( DelayTime ) ;
			GameAudio.Instance.Play(UISoundEffect.SLOTMACHINE_FAILED,0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
		LeanTween.rotateAround ( Piece , Vector3.forward , 270.0f , transitionTime) ;

		float newX = 0 ;
		if( Piece.position.x != 0 )
		{
			// Pushes the piece 200 units further along the sign of its anchored x; anchored x of
			// -50 gives sign -1, so x moves 200 to the left. An anchored x of 0 with a nonzero
			// world x gives 0/0, which the NaN check turns into 0.
			newX =  Piece.position.x + ( Piece.anchoredPosition.x / Mathf.Abs( Piece.anchoredPosition.x ) ) * 200 ;
		}
		else
		{
			newX = 0 ;
		}


		if( float.IsNaN( newX ) ) newX = 0 ;

		// The piece falls to three quarters of the screen height below the origin, then the
		// message shows and the piece copy is destroyed.
		LeanTween.move ( Piece , new Vector3( newX , -Screen.height * 0.75f ) , transitionTime ).setEase(LeanTweenType.easeOutSine).onComplete += () =>{
			TouchToContinue.gameObject.SetActive( true ) ;
			TouchToContinueText.text = Message ;
			Destroy( Piece.transform.GetChild(0).gameObject ) ;
		};
	}


	public System.Collections.IEnumerator StorePuzzleComplete( int puzzleIndex  , float DelayTime = 0.7f , string Message = "New Something" )
	{
		yield return new WaitForSeconds ( DelayTime ) ;
		// Reveals the newly unlocked slot, then fills FullUnlock with slot 0's sprite and scale,
		// which SetUnlockPuzzle gave to all slots.
		BlackList[puzzleIndex].gameObject.SetActive( false ) ;
		BackgroundList[puzzleIndex].transform.parent.gameObject.SetActive( true ) ;
		Destroy( Piece.transform.GetChild(0).gameObject ) ;

		FullUnlockPreview.sprite = PreviewList[0].sprite ;
		FullUnlockPreview.SetNativeSize();
		FullUnlockPreview.transform.localScale = PreviewList[0].transform.localScale;
		FullUnlock.gameObject.SetActive( true) ;
			GameAudio.Instance.Play(UISoundEffect.UNLOCK_FULLPIECES,0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
		for ( int i = 0 ; i < OutlineList.Count ; i ++ )
		{
			// Only the last outline's fade shows the prompt; all fades last 0.5s, so the prompt
			// appears once they are done.
			if ( i != OutlineList.Count - 1  )
			{
				LeanTween.alpha( OutlineList[i].rectTransform , 0 , 0.5f ).setEase ( LeanTweenType.easeOutSine)  ;
			}
			else
			{
				LeanTween.alpha( OutlineList[i].rectTransform , 0 , 0.5f ).setEase ( LeanTweenType.easeOutSine).onComplete += ( ) => { TouchToContinue.gameObject.SetActive( true ) ; TouchToContinueText.text = Message ; } ;
			}
		}	

	}


	public System.Collections.IEnumerator StorePuzzleSuccess( int puzzleIndex , float DelayTime = 0.7f , string Message = "Touch To Continue"  )
	{
		yield return new WaitForSeconds ( DelayTime ) ;
		// Reveals only the slot at puzzleIndex and shows the prompt at once, with no outline fade.
		BlackList[puzzleIndex].gameObject.SetActive( false ) ;
		BackgroundList[puzzleIndex].transform.parent.gameObject.SetActive( true ) ;
		TouchToContinue.gameObject.SetActive( true ) ;
		TouchToContinueText.text = Message ;
			GameAudio.Instance.Play(UISoundEffect.UNLOCK_ONEPIECE,0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
		Destroy( Piece.transform.GetChild(0).gameObject ) ;

	}

	public void GetCoinAnimation( GameObject coin , float transitionTime = 0.5f , string Message = "You get Coin" )
	{
		// Leaves the board and its tweens as they are; only the piece and flash are reset.
		ResetWithoutBoard();

		//Create Prefab From Resource to Run Animation
		GameObject coinCopy = Instantiate( coin );
		coinCopy.transform.SetParent ( Piece.transform ) ;
		coinCopy.transform.localPosition = Vector3.zero ;
		// Keeps the coin prefab's own scale rather than 1; its first child is then scaled to 1
		// over transitionTime.
		coinCopy.transform.localScale = coin.transform.localScale ;

		LeanTween.scale ( coinCopy.transform.GetChild(0).GetComponent<RectTransform>() , new Vector3(1,1,1) , transitionTime ) ;
		LeanTween.scale ( Flash , new Vector3(1,1,1) , transitionTime ) ;
		LeanTween.rotateAround ( Piece , Vector3.forward , 360.0f , transitionTime).onComplete += ()=> { 
			TouchToContinue.gameObject.SetActive( true ) ;
			TouchToContinueText.text = Message ; 
				GameAudio.Instance.Play(UISoundEffect.SLOTMACHINE_GETCOINS,0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
				// Once the spin ends, the coin display is set to RewardSystem's current count.
				CoinUISystem.Instance.SetCoinValue( Singleton<RewardSystem>.Instance.RealCoinsCount );

		} ;
	}


	/// <summary>
	/// Runs the same sequence as GetCoinAnimation but plays the failure sound.
	/// </summary>
	public void GetFailAnimation( GameObject coin , float transitionTime = 0.5f , string Message = "You get Coin" )
	{
		ResetWithoutBoard();

		//Create Prefab From Resource to Run Animation
		GameObject coinCopy = Instantiate( coin );
		coinCopy.transform.SetParent ( Piece.transform ) ;
		coinCopy.transform.localPosition = Vector3.zero ;
		coinCopy.transform.localScale = coin.transform.localScale ;

		LeanTween.scale ( coinCopy.transform.GetChild(0).GetComponent<RectTransform>() , new Vector3(1,1,1) , transitionTime ) ;
		LeanTween.scale ( Flash , new Vector3(1,1,1) , transitionTime ) ;
		LeanTween.rotateAround ( Piece , Vector3.forward , 360.0f , transitionTime).onComplete += ()=> { 
			TouchToContinue.gameObject.SetActive( true ) ;
			TouchToContinueText.text = Message ; 
				GameAudio.Instance.Play(UISoundEffect.SLOTMACHINE_FAILED,0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
				CoinUISystem.Instance.SetCoinValue( Singleton<RewardSystem>.Instance.RealCoinsCount );

		} ;
	}



	public void Continue()
	{
		TouchToContinue.gameObject.SetActive( false ) ;
		// The puzzle swells to 2x over .5s, then shrinks to zero over .35s; only then are all
		// parts hidden, any remaining piece copy destroyed and OnComplete called.
		LeanTween.scale ( Puzzle , new Vector3(2,2,2) , 0.5f ).setEase(LeanTweenType.easeInCubic).onComplete += () => { LeanTween.scale( Puzzle , Vector3.zero , 0.35f).setEase(LeanTweenType.easeOutCubic).onComplete+=()=>{
		Piece.gameObject.SetActive ( false ) ;
		Board.gameObject.SetActive ( false ) ;
		Flash.gameObject.SetActive ( false ) ;
		FullUnlock.gameObject.SetActive ( false ) ;

		// Guarded because the piece copy may already have been destroyed by one of the StorePuzzle
		// coroutines.
		if( Piece.transform.childCount > 0 ) Destroy( Piece.transform.GetChild(0).gameObject ) ;

			OnComplete.Invoke( true ) ;
		} ; } ;
	}





	void Reset()
	{
		// Cancelling first stops tweens from an earlier run, whose callbacks could otherwise fire
		// during the new one.
		LeanTween.cancel( Piece.gameObject ) ;
		LeanTween.cancel( Flash.gameObject ) ;
		LeanTween.cancel( Board.gameObject ) ;

		Puzzle.localScale = Vector3.one ;
		Piece.localScale = Vector3.one ;
		Piece.localPosition = Vector3.zero ;
		Piece.localEulerAngles = Vector3.zero ;
		Piece.gameObject.SetActive ( true ) ;
		// The flash starts at half size so that the spin-in tween grows it to 1.
		Flash.localScale = new Vector3( 0.5f , 0.5f , 0.5f ) ;
		Flash.gameObject.SetActive ( true ) ;
		Board.gameObject.SetActive ( true ) ;
	}


	/// <summary>
	/// Same as Reset but leaves the board and its tweens untouched, for the coin and fail
	/// animations.
	/// </summary>
	void ResetWithoutBoard()
	{
		LeanTween.cancel( Piece.gameObject ) ;
		LeanTween.cancel( Flash.gameObject ) ;

		Puzzle.localScale = Vector3.one ;
		Piece.localScale = Vector3.one ;
		Piece.localPosition = Vector3.zero ;
		Piece.localEulerAngles = Vector3.zero ;
		Piece.gameObject.SetActive ( true ) ;
		Flash.localScale = new Vector3( 0.5f , 0.5f , 0.5f ) ;
		Flash.gameObject.SetActive ( true ) ;
	}

}
