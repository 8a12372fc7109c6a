/*
 * Builds a draggable piece from a ShapeData. Init copies the data's grid cells, clones one tile
 * per cell with x to the right and y downward, and averages the cell positions into a local
 * center. The tiles dictionary keys each tile by its current cell. Rotate and SimplifyShape
 * rewrite both the cell list and that dictionary, so GetTileAt keeps matching the layout.
 * StartDragging and EndDragging tween the tiles between a full-size and a tray-scaled spacing.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Shape : MonoBehaviour
{
   public bool isPlaced = false;
   public Vector3 initialPosition;
   [SerializeField]
   private List<Vector2Int> coordinates;
   private ShapeData shapeData;
   private Vector3 center = Vector3.zero;
   private Dictionary<Vector2Int, TileContent> tiles = new Dictionary<Vector2Int, TileContent>();
   private float tileScale = 1.1f;
   private bool isDragging = false;
   private float dragAnimationDuration = 0.1f;
   private float tileSize;
   private bool isActive = true;
   private Sprite contentSprite;
   private int shapeRotation = 0;

   public List<Vector2Int> Coordinates
   {
      get { return coordinates; }
   }

   public ShapeDifficulty Difficulty
   {
      get { return shapeData.difficulty; }
   }

   public Vector3 Center
   {
      // The stored center is in unscaled local units, so it is multiplied by the x scale, which is
      // used for both axes.
      get { return center * transform.localScale.x; }
   }

   public Sprite ContentSprite
   {
      get { return contentSprite; }
   }

   public void Init(ShapeData data, TileContent content, float tileSize)
   {
      center = Vector3.zero;
      shapeData = data;
      coordinates = shapeData.Coordinates;
      contentSprite = content.GetComponent<SpriteRenderer>().sprite;
      this.tileSize = tileSize;
      
      foreach (var coord in Coordinates)
      {
         AddTile(coord, content, tileSize);
         // Rows grow downward, so y is negated; e.g. cell (1,2) with tile size 1 sits at (1,-2).
         center += new Vector3(coord.x * tileSize, -coord.y * tileSize, 0);
      }

      center = center / tiles.Count;
   }

   public TileContent GetTileAt(int xPos, int yPos)
   {
      Vector2Int coord = new Vector2Int(xPos, yPos);
      if (tiles.ContainsKey(coord))
      {
         return tiles[coord];
      }
      else
      {
         Debug.LogError("Couldn't find tile at coordinates " + xPos + "x" + yPos);
         return null;
      }
   }

   public void StartDragging()
   {
      foreach (var item in tiles)
      {
         // Dividing by the shape's scale cancels the tray shrink, so a dragged shape shows board
         // spacing; e.g. scale 0.5 doubles each offset.
         item.Value.transform.DOLocalMove(new Vector3(item.Key.x * tileSize * 1 / transform.localScale.x, -item.Key.y * tileSize * 1 / transform.localScale.y, 0), dragAnimationDuration);
      }
   }

   public void EndDragging()
   {
      foreach (var item in tiles)
      {
         item.Value.transform.DOLocalMove(new Vector3(item.Key.x * tileSize, -item.Key.y * tileSize, 0), dragAnimationDuration);
      }
   }

   public void Deactivate()
   {
      // The guard makes repeat calls no-ops, so tiles are toggled only on a real state change.
      if (!isActive)
      {
         return;
      }
      foreach (var item in tiles)
      {
         item.Value.Deactivate();
      }
      isActive = false;
   }

   public void Activate()
   {
      if (isActive)
      {
         return;
      }
      foreach (var item in tiles)
      {
         item.Value.Activate();
      }
      isActive = true;
   }

   public void Rotate(TurnDirection dir)
   {
      int rotationDelta = (dir == TurnDirection.Left) ? -90 : 90;
      shapeRotation += rotationDelta;
      // Resetting at a full turn keeps the angle within -270 to 270, the values SimplifyShape
      // matches; e.g. four right turns go 90, 180, 270, then back to 0.
      if (shapeRotation == 360 || shapeRotation == -360)
      {
         shapeRotation = 0;
      }
      // A fresh dictionary is filled because a rotated key can collide with a cell not yet moved
      // in the old one.
      Dictionary<Vector2Int, TileContent> tiles = new Dictionary<Vector2Int, TileContent>();
      for (int i = 0; i < Coordinates.Count; i++)
      {
         var content = this.tiles[Coordinates[i]];
         // A left turn maps (x,y) to (-y,x) and a right turn to (y,-x); e.g. (1,0) turns left to
         // (0,1). After Init this list is the copy returned by ShapeData.Coordinates, so the asset
         // is not edited.
         Coordinates[i] = (dir == TurnDirection.Left) ? new Vector2Int(-Coordinates[i].y, Coordinates[i].x) : new Vector2Int(Coordinates[i].y, -Coordinates[i].x);
         tiles[Coordinates[i]] = content;
         content.transform.localPosition = new Vector3(Coordinates[i].x * tileSize, -Coordinates[i].y * tileSize, 0);
      }
      // The center lives in world axes where y is flipped, so a left turn maps (X,Y) to (Y,-X),
      // matching the moved tiles.
      center = (dir == TurnDirection.Left) ? new Vector3(center.y, -center.x) : new Vector3(-center.y, center.x);
      this.tiles = tiles;
   }

   public List<TileContent> SimplifyShape()
   {
      // Data without a prototype cannot be simplified, which is signalled by null rather than an
      // empty list.
      if (shapeData.Prototype == null)
      {
         return null;
      }

      List<TileContent> removedTiles = new List<TileContent>();
      shapeData = shapeData.Prototype;

      var pruneList = shapeData.Coordinates;
      // The prototype's unrotated cells are turned by the accumulated angle so they line up with
      // the keys in tiles; e.g. at 90, (1,0) becomes (0,-1).
      for (int i = 0; i < pruneList.Count; i++)
      {
         if (shapeRotation == 90 || shapeRotation == -270)
         {
            pruneList[i] = new Vector2Int(pruneList[i].y, -pruneList[i].x);
         }
         else if (shapeRotation == -90 || shapeRotation == 270)
         {
            pruneList[i] = new Vector2Int(-pruneList[i].y, pruneList[i].x);
         }
         else if (shapeRotation == -180 || shapeRotation == 180)
         {
            pruneList[i] = new Vector2Int(-pruneList[i].x, -pruneList[i].y);
         }
      }
      coordinates = pruneList;
      center = Vector3.zero;
      HashSet<Vector2Int> set = new HashSet<Vector2Int>();

      foreach (var coord in Coordinates)
      {
         set.Add(coord);
         center += new Vector3(coord.x * tileSize, -coord.y * tileSize, 0);
      }

      List<Vector2Int> removedCoordinates = new List<Vector2Int>();
      // Tiles whose cells are absent from the prototype are collected first and removed
      // afterwards, since a dictionary cannot change while it is enumerated. The caller receives
      // these removed tiles.
      foreach (var tile in tiles)
      {
         if (!set.Contains(tile.Key))
         {
            removedTiles.Add(tile.Value);
            removedCoordinates.Add(tile.Key);
         }
      }
      foreach (var coord in removedCoordinates)
      {
         tiles.Remove(coord);
      }

      center = center / tiles.Count;
      return removedTiles;
   }

   public void OnDrawGizmos()
   {
      Gizmos.color = Color.cyan;
      Gizmos.DrawSphere(transform.position + new Vector3(Center.x, Center.y, -0.1f), 0.2f);
   }

   private void AddTile(Vector2Int coord, TileContent content, float tileSize)
   {
      TileContent item = Instantiate(content, transform);
      item.transform.localScale = new Vector3(tileSize, tileSize, tileSize) * tileScale;
      item.transform.localPosition = new Vector3(coord.x * tileSize, -coord.y * tileSize, 0);
      item.transform.localEulerAngles = Vector3.zero;
      // A duplicate cell is logged here, and then Dictionary.Add throws for the same key.
      if (tiles.ContainsKey(coord))
      {
         Debug.LogError("Shape Data " + shapeData.name + " has duplicated coordinate " + coord);
      }
      tiles.Add(coord, item);
   }
}
