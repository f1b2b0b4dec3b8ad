/*
 * Keeps the story as parallel lists, characters[i] naming the card row cards[i], and shows it as a
 * board of StoryEditorCard tiles; slot n of row c holds the card with id c * 1000 + n. Refresh
 * clears the board and, once card 1001 exists, ArrangeCards ranks cards by link depth from 1001,
 * places a tile per reached card and has RedrawLines join tiles to their answer targets. Saving
 * and loading use characters.txt and card_NNN.txt in the folder from GetPath, after a confirm
 * panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class StoryEditorPanel : aRoot<StoryEditorPanel>
{
	public const string keyPath = "infoPath";

	private char pathCharacter = '\\';

	public StoryEditorCard editorCardPrefab;

	/// <summary>
	/// A card whose two answers lead to one target gets a single straight line instead of a left
	/// and a right line.
	/// </summary>
	public LineScript leftLinePrefab;
	public LineScript rightLinePrefab;
	public LineScript straightLinePrefab;

	public ScrollRect cardPanelScroll;
	public RectTransform scrollContent;

	public List<string> characters = new List<string> (new string[] { "Game Over" });

	/// <summary>
	/// In every row slot 0 holds a placeholder and real cards start at slot 1, which is why loops
	/// over cards begin at 1.
	/// </summary>
	public List<List<StoryCard>> cards = new List<List<StoryCard>> (new List<StoryCard>[] { new List<StoryCard> (new StoryCard[]{ StoryCard.empty }) });

	public List<List<StoryEditorCard>> editorCards = new List<List<StoryEditorCard>> (new List<StoryEditorCard>[]{ new List<StoryEditorCard> () });

	/// <summary>
	/// cardsByDepth[d] lists the ids at depth d; bucket 0 gathers cards not reached from 1001,
	/// which get no tile.
	/// </summary>
	private List<List<int>> cardsByDepth;

	private List<LineScript> lines = new List<LineScript> ();

	public static bool showingWindow;

	void Awake()
	{
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			pathCharacter = '\\';
		else
			pathCharacter = '/';

		Refresh();
	}

	private void Refresh ()
	{
		// cards[1][1] is card 1001, where the depth search starts, so nothing is arranged before
		// it exists.
		StoryCard secondChoice = cards.Count > 1 && cards [1].Count > 1 ? cards [1] [1] : null;
		
		foreach (Transform t in scrollContent.GetComponent<Transform>()) {
			Destroy (t.gameObject);
		}
		
		if (secondChoice != null) {
			ArrangeCards ();
		}
	}

	void AddEditorCard (int characterId, int cardId, StoryEditorCard card)
	{
		// New rows start with a null slot 0, matching the placeholder in cards. With one row, (2,
		// 3, tile) adds rows 1 and 2, pads row 2 to four slots and fills slot 3.
		while (editorCards.Count <= characterId) {
			editorCards.Add (new List<StoryEditorCard> (new StoryEditorCard[]{ null }));
		}
		
		while (editorCards[characterId].Count <= cardId) {
			editorCards [characterId].Add (null);
		}
		
		editorCards [characterId] [cardId] = card;
	}

	StoryEditorCard GetEditorCard (int characterId, int cardId)
	{
		if (characterId < editorCards.Count && cardId < editorCards [characterId].Count)
			return editorCards [characterId] [cardId];
		
		return null;
	}

	void ArrangeCards ()
	{
		RefreshCardDepth ();

		cardsByDepth = new List<List<int>> ();		

		for (int character = 0; character < cards.Count; character++) {
			// An unreached card keeps depth 0 and lands in bucket 0, which the placement loop
			// below skips.
			for (int card = 1; card < cards[character].Count; card++) {
				int depth = cardDepth[character][card];
				
				while (cardsByDepth.Count <= depth)
					cardsByDepth.Add (new List<int> ());
				
				cardsByDepth [depth].Add (character * 1000 + card);
			}
		}
		
		// 100 per depth row plus two spare rows, at least 1600: 20 rows give 2200.
		scrollContent.sizeDelta = new Vector2 (scrollContent.sizeDelta.x, Mathf.Max (1600f, (cardsByDepth.Count + 2) * 100f));
		
		for (int depth = 1; depth < cardsByDepth.Count; depth ++) {
			for (int index = 0; index < cardsByDepth[depth].Count; index ++) {
				StoryEditorCard card = Instantiate (editorCardPrefab);
				
				// init
				int storyId = cardsByDepth [depth] [index];
				card.Init (cards [storyId / 1000] [storyId % 1000]);
				AddEditorCard (storyId / 1000, storyId % 1000, card);
				
				// transform
				card.transform.SetParent (scrollContent);
				card.transform.localScale = Vector3.one;
				
				// Room for card centers: panel width minus one card width.
				float scrollWidth = ((RectTransform)transform).rect.width - ((RectTransform)card.transform).rect.width;
				
				// Above 3500, as with the default 4000, means never placed: the card is spread
				// evenly and the value is stored in it, so it is saved. Width 1000 and three cards
				// in a row give -250, 0 and 250.
				if (card.info.position > 3500)
					card.info.position = (index + 1) * scrollWidth / (cardsByDepth [depth].Count + 1) - scrollWidth / 2;
				
				card.transform.localPosition = new Vector3 (card.info.position, depth * ((RectTransform)card.transform).rect.height * 2);
			}
		}

		RedrawLines();
	}

	public void RedrawLines()
	{
		for (int l = 0; l < lines.Count; l++) {
			Destroy(lines [l].gameObject);
		}

		lines.Clear();

		// link; the last row too, as a link back to an earlier card can start there
		for (int depth = 1; depth < cardsByDepth.Count; depth++) {
			for (int index = 0; index < cardsByDepth[depth].Count; index++) {
				int cardId = cardsByDepth[depth][index];
				StoryCard card = cards [cardId / 1000] [cardId % 1000];
				StoryEditorCard editorCard = editorCards [cardId / 1000] [cardId % 1000];
				
				// A link to a card that does not exist yet has no line.
				if(card.leftCard > 0 && GetEditorCard (card.leftCard / 1000, card.leftCard % 1000) != null) {
					// Same target for both answers: one straight line from the top center instead
					// of two offset lines.
					if(card.leftCard == card.rightCard) {
						StoryEditorCard left = editorCards [card.leftCard / 1000] [card.leftCard % 1000];
						
						LineScript leftLine = Instantiate(straightLinePrefab);
						leftLine.transform.SetParent(editorCard.transform);
						leftLine.transform.localPosition = Vector3.zero + Vector3.up * 25f;
						leftLine.transform.localScale = Vector3.one;
						
						lines.Add(leftLine);

						Vector3 leftPosition = left.transform.localPosition;
						// Both points are in board space, so the line's length is the distance
						// from its start to the target tile's center.
						Vector3 currentPosition = editorCard.transform.localPosition + Vector3.up * 25f;
						
						((RectTransform)leftLine.transform).sizeDelta = new Vector2(Mathf.Sqrt( Mathf.Pow( leftPosition.y - currentPosition.y, 2) + Mathf.Pow( leftPosition.x - currentPosition.x, 2)), 12.5f);
						
						// 57.29578 turns radians into degrees. Atan only spans -90 to 90, so for a
						// target to the left 180 is subtracted: 100 left and 100 below gives 45 -
						// 180 = -135, pointing down-left.
						if(leftPosition.x < currentPosition.x)							
							leftLine.transform.localEulerAngles = new Vector3(0f, 0f, -180f + 57.29578f * Mathf.Atan((leftPosition.y - currentPosition.y) / (leftPosition.x - currentPosition.x)));
						else 
							leftLine.transform.localEulerAngles = new Vector3(0f, 0f, 57.29578f * Mathf.Atan((leftPosition.y - currentPosition.y) / (leftPosition.x - currentPosition.x)));
					} else {
						// Different targets: left and right lines start 20 either side of center
						// so they stay apart.
						StoryEditorCard left = editorCards [card.leftCard / 1000] [card.leftCard % 1000];
						
						LineScript leftLine = Instantiate(leftLinePrefab);
						leftLine.transform.SetParent(editorCard.transform);
						leftLine.transform.localPosition = Vector3.up * 25f + Vector3.left * 20f;
						leftLine.transform.localScale = Vector3.one;
						
						lines.Add(leftLine);

						Vector3 leftPosition = left.transform.localPosition;
						Vector3 currentPosition = editorCard.transform.localPosition + Vector3.up * 25f + Vector3.left * 20f;
						
						((RectTransform)leftLine.transform).sizeDelta = new Vector2(Mathf.Sqrt( Mathf.Pow( leftPosition.y - currentPosition.y, 2) + Mathf.Pow( leftPosition.x - currentPosition.x, 2)), 12.5f);
						
						if(leftPosition.x < currentPosition.x)							
							leftLine.transform.localEulerAngles = new Vector3(0f, 0f, -180f + 57.29578f * Mathf.Atan((leftPosition.y - currentPosition.y) / (leftPosition.x - currentPosition.x)));
						else 
							leftLine.transform.localEulerAngles = new Vector3(0f, 0f, 57.29578f * Mathf.Atan((leftPosition.y - currentPosition.y) / (leftPosition.x - currentPosition.x)));
						
					}
				}
				
				// Skipped when equal to leftCard, as the straight line already shows it.
				if(card.rightCard > 0 && card.rightCard != card.leftCard && GetEditorCard (card.rightCard / 1000, card.rightCard % 1000) != null) {
					StoryEditorCard right = editorCards [card.rightCard / 1000] [card.rightCard % 1000];
					
					LineScript rightLine = Instantiate(rightLinePrefab);
					rightLine.transform.SetParent(editorCard.transform);
					rightLine.transform.localPosition = Vector3.up * 25f + Vector3.right * 20f;
					rightLine.transform.localScale = Vector3.one;		
					
					lines.Add(rightLine);

					Vector3 rightPosition = right.transform.localPosition;
					Vector3 currentPosition = editorCard.transform.localPosition + Vector3.up * 25f + Vector3.right * 20f;
					
					((RectTransform)rightLine.transform).sizeDelta = new Vector2(Mathf.Sqrt( Mathf.Pow( rightPosition.y - currentPosition.y, 2) + Mathf.Pow( rightPosition.x - currentPosition.x, 2)), 12.5f);
					
					if(rightPosition.x < currentPosition.x)
						rightLine.transform.localEulerAngles = new Vector3(0f, 0f, -180f + 57.29578f * Mathf.Atan((rightPosition.y - currentPosition.y) / (rightPosition.x - currentPosition.x)));
					else 
						rightLine.transform.localEulerAngles = new Vector3(0f, 0f, 57.29578f * Mathf.Atan((rightPosition.y - currentPosition.y) / (rightPosition.x - currentPosition.x)));
				}
			}
		}
	}

	public void DidTapNewCharacter ()
	{
		CharacterEditorPanel.Show ();
	}

	public void DidTapEditCharacter ()
	{
		EditCharacterPanel.Show ();
	}

	public void DidTapNewCard ()
	{
		NewCardPanel.Show ();
	}

	public static void DidCloseNewCardPanel ()
	{
		main.Refresh ();
	}

	public void DidTapFirstCard ()
	{
		// Expects a story with only row 0: the new row is then cards[1], which gets its
		// placeholder and card 1001, the card Refresh waits for.
		cards.Add (new List<StoryCard> ());
		cards [1].Add (StoryCard.empty);
		cards [1].Add (StoryCard.first);
		// Row 1 needs its character, as characters[i] pairs with cards[i].
		characters.Add ("Unknown character");
		
		Refresh ();
	}

	public static void DidTapCard (StoryEditorCard card)
	{
		CardEditorPanel.Show (card.info);
	}

	public static void DidSaveCard (StoryCard card)
	{
		main.Refresh ();
	}

	public void DidTapSaveInfo ()
	{
		SaveConfirmPanel.Show (GetPath());
	}

	public void DidTapOkSaveInfo ()
	{
		string path = GetPath();
		// The fallback folder is made on the first save.
		Directory.CreateDirectory (path);
		
		// remove old
		string[] oldFiles = Directory.GetFiles (path, "*.txt");
		
		// Only characters and card_ plus three digits are deleted, so other text files stay while
		// files of rows no longer present go.
		for (int a = 0; a < oldFiles.Length; a++) {
			string name = System.IO.Path.GetFileNameWithoutExtension (oldFiles [a]);
			if (name == "characters" || System.Text.RegularExpressions.Regex.IsMatch (name, "^card_[0-9]{3}$"))
				File.Delete (oldFiles [a]);
		}
		
		string characterPath = path + pathCharacter + "characters.txt";
		
		File.WriteAllLines (characterPath, characters.ToArray ());
		
		for (int c = 0; c < cards.Count; c++) {
			string cardInfo = string.Empty;
			
			for (int d = 1; d < cards[c].Count; d++) {
				// Slot 0 is skipped and each card ends with a blank line, the separator ReadCards
				// splits on; a row with no cards gives an empty file.
				cardInfo += cards [c] [d].Info () + "\n\n";
			}
			
			// Row 7 gives card_007.txt, matching the pattern above and the three digits ReadCards
			// reads.
			string cardPath = path + pathCharacter + "card_" + c.ToString ("D3") + ".txt";
			
			File.WriteAllText (cardPath, cardInfo);
		}

		WarningPanel.Show ("Info saved to " + path);
	}

	public void DidTapLoadInfo ()
	{
		LoadConfirmPanel.Show (GetPath());
	}

	public void DidTapOkLoadInfo ()
	{
		string path = GetPath();
		
		string[] files = Directory.Exists (path) ? Directory.GetFiles (path, "*.txt") : new string[0];
		
		// characters is replaced only when a characters file is found.
		cards.Clear ();
		editorCards.Clear ();

		if (ReadCards (files))
			WarningPanel.Show ("Info loaded from " + path);
		else
			WarningPanel.Show ("Could not find the right files in " + path);

		Refresh ();
	}

	public bool ReadCards (string[] files)
	{
		foreach (string file in files) {
			string p = Path.GetFileNameWithoutExtension (file);
			if (p == "characters" || p == "Story\\characters") {
				characters = new List<string> (File.ReadAllLines (file));
			} else if (p.StartsWith ("card_") || p.StartsWith ("Story\\card_")) {
				// The three digits after card_ give the row, so card_012 fills cards[12]; lower
				// rows not yet read are created holding just the placeholder.
				int c = calvovo.Parse.Integer (p.Substring (p.IndexOf ("card_") + 5, 3));
				while (cards.Count <= c) {
					cards.Add (new List<StoryCard> (new StoryCard[]{ StoryCard.empty }));
				}
				
				string cardInfo = File.ReadAllText (file);
				// \r is dropped so Windows line endings split the same; repeated blank lines give
				// no entry.
				string[] cardInfos = cardInfo.Replace ("\r", string.Empty).Split (new string[]{ "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
				cards [c].Clear ();
				cards [c].Add (StoryCard.empty);
				for (int d = 0; d < cardInfos.Length; d++) {
					// Chunks of 12 characters or fewer are skipped. Ids follow the chunk's place
					// in the file: the third chunk of card_002 becomes 2003.
					if (cardInfos [d].Length > 12)
						cards [c].Add (StoryCard.Create (c * 1000 + d + 1, cardInfos [d]));
				}
			}
		}
		
		while (cards.Count > characters.Count)
			characters.Add ("Unknown character");
		
		while (cards.Count < characters.Count)
			cards.Add (new List<StoryCard> (new StoryCard[]{ StoryCard.empty }));

		return cards.Count > 1;
	}

	public void DidTapSelectPath ()
	{
		PathPanel.Show ();
	}

	public void DidTapDebug ()
	{

	}

	public static string GetPath ()
	{
		string path = string.Empty;
		
		if (PlayerPrefs.HasKey (keyPath))
			path = PlayerPrefs.GetString (keyPath);
		
		if (Directory.Exists (path))
			return path;

		// Fallback is a Story folder in the working directory on Windows, otherwise on the
		// desktop; saving creates it if missing.
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			path = Directory.GetCurrentDirectory () + "\\Story";
		else
			path = Environment.GetFolderPath (Environment.SpecialFolder.DesktopDirectory) + "/Story";

		return path;
	}

	/// <summary>
	/// cardDepth[c][n] is the depth of card c * 1000 + n, with 0 meaning not reached from 1001; the
	/// arrays are rebuilt on each arrangement.
	/// </summary>
	int[][] cardDepth;
	
	private void RefreshCardDepth ()
	{
		cardDepth = new int[cards.Count][];
		
		for (int a = 0; a < cards.Count; a++) {
			cardDepth [a] = new int[cards [a].Count];
		}
		
		FindCardDepth (new List<int> (new int[]{ 1001 }), 1);
	}

	/// <summary>
	/// Each call sets the depth of one level and recurses with its link targets. A card reached
	/// again later takes the later depth: if 1001 leads to 1002 and 1003 and 1002 also to 1003,
	/// 1003 ends at depth 3, below 1002.
	/// </summary>
	private void FindCardDepth (List<int> currentDepthCards, int depth)
	{
		if (currentDepthCards.Count == 0)
			return;
		
		// Duplicates within a level are removed, and a link back to a card that leads here is not
		// followed, so a loop ends the search.
		List<int> possibleDepth = new List<int> (currentDepthCards.Count * 2);

		for (int a = 0; a < currentDepthCards.Count; a ++) {
			int card = currentDepthCards [a];
			// A link to a card that does not exist yet is left out of the tree.
			if (!Exists (card))
				continue;
			
			cardDepth [card / 1000] [card % 1000] = depth;

			// Only leftCard and rightCard are followed; ids of 0 or less mean no link, and death
			// card ids are not walked.
			int storyId = cards [card / 1000] [card % 1000].leftCard;
			if (storyId > 0 && !possibleDepth.Contains (storyId) && !LinksBack (card, storyId))
				possibleDepth.Add (storyId);

			storyId = cards [card / 1000] [card % 1000].rightCard;
			if (storyId > 0 && !possibleDepth.Contains (storyId) && !LinksBack (card, storyId))
				possibleDepth.Add (storyId);
		}
		
		if (possibleDepth.Count > 0)
			FindCardDepth (possibleDepth, depth + 1);
	}

	/// <summary>
	/// True when target already has a depth and leads, link by link, back to card.
	/// </summary>
	private bool LinksBack (int card, int target)
	{
		// A target with no depth has not been reached, so it cannot close a loop.
		if (!Exists (target) || cardDepth [target / 1000] [target % 1000] == 0)
			return false;

		// Walks links breadth-first from target; Contains stops repeats, so it ends. If 1002 links
		// to 1003 and 1003 back to 1002, checking 1003 to 1002 reaches 1003 and returns true.
		List<int> reached = new List<int> (new int[]{ target });
		for (int a = 0; a < reached.Count; a++) {
			if (reached [a] == card)
				return true;
			if (!Exists (reached [a]))
				continue;
			StoryCard linked = cards [reached [a] / 1000] [reached [a] % 1000];
			if (linked.leftCard > 0 && !reached.Contains (linked.leftCard))
				reached.Add (linked.leftCard);
			if (linked.rightCard > 0 && !reached.Contains (linked.rightCard))
				reached.Add (linked.rightCard);
		}
		return false;
	}

	private bool Exists (int cardId)
	{
		return cardId / 1000 < cards.Count && cardId % 1000 < cards [cardId / 1000].Count;
	}
}
