/*
 * Holds the row of shapes that the player drags onto the board. Init creates the first batch from
 * the factory. While the pointer is held, Update picks a shape by raycast, moves it toward the
 * pointer and previews the board tile under it. On release, the shape is either placed or tweened
 * back to its slot. Each placed or discarded shape is removed, and a new batch is created once the
 * tray is empty. ScanBoard then deactivates the shapes that fit nowhere and raises OnNoMoreMoves
 * when none fits. currentMovingShape holds the held shape's index, or -1 when no shape is held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ShapeTray : MonoBehaviour
{
    [SerializeField]
    private float shapeScale = 0.5f;
    [SerializeField]
    private float shapeDragSpeed = 10f;
    [SerializeField]
    private float trayLength = 30f;
    [SerializeField]
    private Board board;
    [SerializeField]
    private ShapeFactory factory;
    [SerializeField]
    private SpriteRenderer background;
    [SerializeField]
    private int numberOfShapes;
    private BaseInput input;
    private List<Shape> currentShapes = new List<Shape>();
    private int currentMovingShape = -1;
    private bool inputBlocked = false;
    private bool isInit = false;
    private float shapeSnapbackDuration = 0.1f;

    public event Action OnNoMoreMoves;
    public event Action OnShapePicked;
    public event Action OnShapePlaced;

    public List<Shape> CurrentShapes
    {
        get { return currentShapes; }
    }

    public void SetColor(Color color)
    {
        background.color = color;
    }

    public void Init()
    {
        // Repeat calls return early, so the first batch is created only once.
        if (isInit)
        {
            return;
        }
        input = BaseInput.GetInput();
        // The background spans the board width and six scaled tiles in height; e.g. 8 columns,
        // tile size 1 and scale 0.5 give 8 by 3.
        background.transform.localScale = new Vector3(board.Columns * board.TileSize, board.TileSize * shapeScale * 6);
        CreateShapes();
        isInit = true;
    }

    public void BlockInput()
    {
        inputBlocked = true;
    }

    public void UnblockInput()
    {
        inputBlocked = false;
    }

    private void CreateShapes()
    {
        currentShapes.Clear();
        for (int i = 0; i < numberOfShapes; i++)
        {
            Shape shape = factory.GetShape();
            currentShapes.Add(shape);
            var shapeObject = shape.gameObject;
            shapeObject.name = shapeObject.name + " - " + (i + 1);
            shape.transform.SetParent(transform);
            shape.transform.localScale = new Vector3(shapeScale, shapeScale, shapeScale);
            // Shapes are spread evenly across trayLength. Example: 3 shapes over 30 sit at -15, 0
            // and 15. A single shape sits at 0.
            shape.initialPosition = new Vector3(numberOfShapes > 1 ? -trayLength / 2 + trayLength / (numberOfShapes - 1) * i : 0, 0, 0);
            // Subtracting the scaled center places the shape's visual middle, not its origin, on
            // the slot.
            shape.transform.localPosition = shape.initialPosition - shape.Center;
        }
    }

    public void ScanBoard()
    {
        bool canPlaceShape = false;
        // Every shape is checked, even after one fits, because CanPlaceShape also activates or
        // deactivates each shape.
        foreach (var shape in currentShapes)
        {
            if (CanPlaceShape(shape))
            {
                canPlaceShape = true;
            }
        }
        if (canPlaceShape)
        {
            return;
        }
        else
        {
            if (OnNoMoreMoves != null)
            {
                OnNoMoreMoves();
            }
        }
    }

    private bool CanPlaceShape(Shape shape)
    {
        // The first cell that fits ends the search; a shape is deactivated only after every cell
        // has failed.
        for (int x = 0; x < board.Columns; x++)
        {
            for (int y = 0; y < board.Rows; y++)
            {
                if (board.CanPlaceShapeAt(shape, new Vector2Int(x, y)))
                {
                    shape.Activate();
                    return true;
                }
            }
        }
        shape.Deactivate();
        return false;
    }

    private void Update()
    {
        if (inputBlocked)
        {
            return;
        }

        if (input.IsPressing())
        {
            // With no shape held, a press picks the shape whose collider lies under the pointer.
            if (currentMovingShape < 0)
            {
                Ray ray = Camera.main.ScreenPointToRay(input.GetPointerPosition());
                RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
                if (hit.collider != null)
                {
                    Shape shapeHit = hit.collider.transform.GetComponent<Shape>();
                    if (shapeHit != null)
                    {
                        currentMovingShape = currentShapes.FindIndex(a => a == shapeHit);
                        currentShapes[currentMovingShape].StartDragging();
                        if (OnShapePicked != null)
                        {
                            OnShapePicked();
                        }
                    }
                }
            }
            else
            {
                Shape currentHoldShape = currentShapes[currentMovingShape];
                Vector3 pointerPosition = input.GetPointerPosition();
                // In ScreenToWorldPoint, z is the distance from the camera, so the pointer maps
                // onto a plane 2 units in front of it.
                pointerPosition.z = 2f;
                // The shape moves at most shapeDragSpeed world units per second toward a point 1.5
                // units above the pointer, offset by its center so that its middle follows.
                currentHoldShape.transform.position = Vector3.MoveTowards(
                    currentHoldShape.transform.position,
                    Camera.main.ScreenToWorldPoint(pointerPosition) - currentHoldShape.Center + new Vector3(0, 1.5f),
                    shapeDragSpeed * Time.deltaTime);

                // A ray from the shape's position along +z finds the board tile beneath it;
                // anything else, or no hit, clears the preview.
                Ray ray = new Ray(currentHoldShape.transform.position, Vector3.forward);
                RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
                if (hit.collider != null)
                {
                    BoardTile tile = hit.collider.gameObject.GetComponent<BoardTile>();
                    if (tile != null)
                    {
                        tile.ShowShapePreview(currentHoldShape);
                    }
                    else
                    {
                        board.ResetPreviewedTiles();
                    }
                }
                else
                {
                    board.ResetPreviewedTiles();
                }

                // Keyboard A and S rotate the held shape left and right, and W discards it, which
                // also refills and rescans through DestroyShape.
                if (Input.GetKeyDown(KeyCode.A))
                {
                    currentHoldShape.Rotate(TurnDirection.Left);
                }
                if (Input.GetKeyDown(KeyCode.S))
                {
                    currentHoldShape.Rotate(TurnDirection.Right);
                }
                if (Input.GetKeyDown(KeyCode.W))
                {
                    currentMovingShape = -1;
                    board.ResetPreviewedTiles();
                    DestroyShape(currentHoldShape);
                }
            }
        }
        else
        {
            if (currentMovingShape >= 0)
            {
                Shape currentHoldShape = currentShapes[currentMovingShape];
                Ray ray = new Ray(currentHoldShape.transform.position, Vector3.forward);
                RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
                if (hit.collider != null)
                {
                    BoardTile tile = hit.collider.gameObject.GetComponent<BoardTile>();
                    if (tile != null)
                    {
                        // Whether the drop worked is read back from isPlaced on the next check.
                        tile.PlaceShape(currentHoldShape);
                    }
                }
                // An unplaced shape restores the tray spacing and tweens back to its slot with the
                // same center offset that CreateShapes uses.
                if (!currentHoldShape.isPlaced)
                {
                    currentShapes[currentMovingShape].EndDragging();
                    currentHoldShape.transform.DOLocalMove(currentHoldShape.initialPosition - currentHoldShape.Center, shapeSnapbackDuration);
                }
                else
                {
                    // OnShapePlaced fires before the shape is destroyed and the board is
                    // rescanned.
                    if (OnShapePlaced != null)
                    {
                        OnShapePlaced();
                    }
                    DestroyShape(currentHoldShape);
                }
                currentMovingShape = -1;
            }
        }
    }

    private void DestroyShape(Shape shape)
    {
        currentShapes.Remove(shape);
        Destroy(shape.gameObject);
        // Creating the new batch before ScanBoard means the scan checks the fresh shapes.
        if (currentShapes.Count == 0)
        {
            CreateShapes();
        }
        ScanBoard();
    }
}
