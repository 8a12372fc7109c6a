using UnityEngine;

/// <summary>
/// One cell of the board. A cleared tile is vacant at once but keeps its content until the content
/// is detached, so the clear animation can still take it.
/// </summary>
public class BoardTile : MonoBehaviour
{
	public int xPos;
	public int yPos;

	private Board board;
	private TileContent content;
	private bool isVacant = true;
	private SpriteRenderer preview;

	public bool IsVacant
	{
		get { return isVacant; }
	}

	public TileContent Content
	{
		get { return isVacant ? null : content; }
	}

	public void Init(Board board, int xPos, int yPos)
	{
		this.board = board;
		this.xPos = xPos;
		this.yPos = yPos;
		var previewObject = new GameObject("Preview");
		previewObject.transform.SetParent(transform, false);
		previewObject.transform.localPosition = Vector3.forward * -.05f;
		preview = previewObject.AddComponent<SpriteRenderer>();
		preview.enabled = false;
	}

	public void ShowShapePreview(Shape shape)
	{
		board.ShowShapePreview(shape, new Vector2Int(xPos, yPos));
	}

	public void PlaceShape(Shape shape)
	{
		board.PlaceShape(shape, new Vector2Int(xPos, yPos));
	}

	public void Clear()
	{
		isVacant = true;
	}

	/// <summary>
	/// Hands the content over, unparented, and forgets it; null when there is none.
	/// </summary>
	public TileContent DetachContent()
	{
		var detached = content;
		content = null;
		if (detached != null)
		{
			detached.transform.SetParent(null);
		}
		return detached;
	}

	public void SetContent(TileContent tileContent)
	{
		content = tileContent;
		isVacant = false;
		content.transform.SetParent(transform);
		content.transform.localPosition = Vector3.forward * -.1f;
		content.transform.localScale = Vector3.one * board.TileSize;
	}

	public void SetPreview(Sprite sprite)
	{
		preview.sprite = sprite;
		preview.enabled = sprite != null;
	}
}
