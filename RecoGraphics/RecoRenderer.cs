/*
 * Draws a recognized data structure onto the note's surface with GDI+. The structure can be an
 * array, a linked list or a tree whose elements are strings or further nested structures.
 * drawDataStructure clears the surface, resets the shared size fields, widens them to fit string
 * contents, centres the structure and hands it to drawArray, drawLinkedList or drawTree. A
 * non-string element is drawn below a downward pointer arrow after childDepth is raised and every
 * size field is shrunk; the sizes are then restored and re-widened for the parent. Zoom and pan
 * change the one Graphics transform and then repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RecoRecognizer.Structure;
using Agilix.Ink.Note;

namespace RecoGraphics
{
	/// <summary>
	/// All size fields are shared mutable state reused through the recursion, so each draw call
	/// relies on the scale and set*Dimensions calls made just before it.
	/// </summary>
	public class RecoRenderer
	{
		/// <summary>
		/// Used only by drawLinkedListArrow: the arrow's upper horizontal segment sits at a quarter
		/// of the arrow height below the node top.
		/// </summary>
		internal const float SCALE_FACTOR = 0.25F;
		//The scalar on the default sizes for levels of data structures.
		internal const float CHILD_SCALE_FACTOR = 0.6F;
		//The maximum zoom factor allowed - can be changed.
		internal const int MAX_ZOOM_FACTOR = 10;
		//The step by which to move the view when translating.
		internal const int TRANSLATE_X_FACTOR = 10;
		internal const int TRANSLATE_Y_FACTOR = 10;
		//The maximum levels of data structures to be scaled down - can be changed.
		internal const int MAX_CHILD_SCALED = 3;
		//The size of the field between the top of the note and the data structures.
		internal const int DISTANCE_FROM_TOP = 40;
		//The defaults replacing readonly in C#
		internal const int DEFAULT_FONT_SIZE = 10;
		/// <summary>
		/// Padding on each side of text when widening a cell or node: the needed width is
		/// characters * fontSize + 2 * 4.
		/// </summary>
		internal const int DEFAULT_SPACE_WIDTH = 4;
		internal const int DEFAULT_ARRAY_CELL_WIDTH = 25;
		internal const int DEFAULT_ARRAY_CELL_HEIGHT = 25;
		internal const int DEFAULT_LINKED_LIST_NODE_WIDTH = 40;
		internal const int DEFAULT_LINKED_LIST_NODE_HEIGHT = 40;
		internal const int DEFAULT_LINKED_LIST_ARROW_WIDTH = 40;
		internal const int DEFAULT_LINKED_LIST_ARROW_HEIGHT = 40;
		internal const int DEFAULT_TREE_NODE_WIDTH = 30;
		internal const int DEFAULT_TREE_NODE_HEIGHT = 30;
		internal const int DEFAULT_TREE_NODE_SPACING_X = 80;
		internal const int DEFAULT_TREE_NODE_SPACING_Y = 60;
		/// <summary>
		/// Pointer arrows and the gap below them keep this fixed length at every child depth; it is
		/// not scaled with the other sizes.
		/// </summary>
		internal const int DEFAULT_POINTER_ARROW_LENGTH = 80;
		internal const int DEFAULT_POINTER_ARROW_TIP_WIDTH = 10;
		internal const int DEFAULT_POINTER_ARROW_TIP_HEIGHT = 10;

		//The panel in the user interface we use to draw.
		protected Agilix.Ink.Note.Note handle;

		//The graphics object for the panel in the user interface.
		protected Graphics myGraphics;
		/// <summary>
		/// Text is always drawn with this brush in black; only dsPen takes each structure's own
		/// colour.
		/// </summary>
		protected SolidBrush stringBrush;
		/// <summary>
		/// Every draw method sets this pen's colour to its structure's colour, so nested draws
		/// overwrite it.
		/// </summary>
		protected Pen dsPen;
		/// <summary>
		/// Recreated at the scaled size by scaleComponent each time childDepth changes.
		/// </summary>
		protected Font myFont;

		// These vars are useful for scaling down structure when they are the children of others.
		protected int fontSize;
		/// <summary>
		/// Reset by setDefaultDimensions, multiplied down by scaleComponent, and only ever enlarged
		/// by the set*Dimensions methods.
		/// </summary>
		protected int arrayCellWidth;
		protected int arrayCellHeight;
		protected int linkedListNodeWidth;
		protected int linkedListNodeHeight;
		protected int linkedListArrowWidth;
		protected int linkedListArrowHeight;
		protected int treeNodeWidth;
		protected int treeNodeHeight;
		protected int treeNodeSpacingX;
		protected int treeNodeSpacingY;

		//How zoomed out we are... Closer to 0 is more zoomed out, higher means more zoomed in.
		protected int zoomFactor;
		//The depth of data structures we are drawing.
		protected int childDepth;

		//The current RecognizedDataStructure available.
		protected RecoStructureRecognizer recoDataStructure = null;

		//CONSTRUCTOR
		public RecoRenderer(Agilix.Ink.Note.Note noteHandle)
		{
			handle = noteHandle;

			// Zoom and pan transforms build up on this single Graphics object, so they last across
			// redraws until resetTransformation.
			myGraphics = handle.CreateGraphics();
			dsPen = new Pen( Color.Black );
			stringBrush = new SolidBrush( Color.Black );
			fontSize = DEFAULT_FONT_SIZE;
			myFont = new Font( FontFamily.GenericMonospace.Name, fontSize );
			// Zero means unzoomed; zoomIn and zoomOut keep it within
			// -MAX_ZOOM_FACTOR..MAX_ZOOM_FACTOR.
			zoomFactor = 0;
			childDepth = 0;

			setDefaultDimensions();
			recoDataStructure = null;
		}

		/// <summary>
		/// Only stores the structure; nothing is drawn until drawDataStructure or redraw runs.
		/// </summary>
		public void setRecognizedDataStructure( RecoStructureRecognizer dataStructure )
		{
			recoDataStructure = dataStructure;
		}

		public void drawDataStructure()
		{
			// The screen is cleared even when no structure is set, so the panel is left blank in
			// that case.
			clearScreen();

			// The previous draw may have widened the size fields for long strings, so they go back
			// to defaults before measuring this structure.
			setDefaultDimensions();

			// Get updated dimension values because they may be scaled down now.
			if ( recoDataStructure != null )
			{
				int xOffset, yOffset;

				// A top-level type other than the three listed, such as a bare string, falls to
				// default and draws nothing.
				switch ( recoDataStructure.GetDataStructureType )
				{
					case ( RecoStructureRecognizer.RecoStructureType.ARRAY ):
					{
						RecoArray workingArray =
							( RecoArray )recoDataStructure;
						// Widening must come before the offset, because the offset uses the final
						// cell width.
						setArrayDimensions( workingArray );
						// Centres the whole row of cells. For example, a 400-wide panel and 4
						// cells of 25 give 200 - 50 = 150.
						xOffset = ( int )( handle.Width / 2.0 - ( workingArray.Length * arrayCellWidth / 2.0 ) );
						yOffset = DISTANCE_FROM_TOP;
						drawArray( workingArray, xOffset, yOffset );
						break;
					}
					case ( RecoStructureRecognizer.RecoStructureType.LINKEDLIST ):
					{
						RecoLinkedList workingLinkedList =
							( RecoLinkedList )recoDataStructure;
						setLinkedListDimensions( workingLinkedList );
						// Total width is n nodes plus n - 1 arrows. For example, 3 nodes on a 400
						// panel give 200 - (120 + 80) / 2 = 100.
						xOffset = (int)( handle.Width / 2.0 - ( workingLinkedList.Length * linkedListNodeWidth + ( workingLinkedList.Length - 1 ) * linkedListArrowWidth ) / 2.0 );
						yOffset = DISTANCE_FROM_TOP;
						drawLinkedList( workingLinkedList, xOffset, yOffset );
						break;
					}
					case ( RecoStructureRecognizer.RecoStructureType.TREE ):
					{
						RecoTree workingTree =
							( RecoTree )recoDataStructure;
						setTreeDimensions( workingTree );
						// Only the root node is centred; its subtrees spread left and right of it.
						xOffset = (int)( handle.Width / 2.0 - ( treeNodeWidth / 2.0 ) );
						yOffset = DISTANCE_FROM_TOP;
						drawTree( workingTree, xOffset, yOffset );
						break;
					}
					default:
					{
						break;
					}
				}
			}
		}

		#region DEFAULT SIZE UPDATES
		private void setDefaultDimensions()
		{
			fontSize = DEFAULT_FONT_SIZE;
			arrayCellWidth = DEFAULT_ARRAY_CELL_WIDTH;
			arrayCellHeight = DEFAULT_ARRAY_CELL_HEIGHT;
			linkedListNodeWidth = DEFAULT_LINKED_LIST_NODE_WIDTH;
			linkedListNodeHeight = DEFAULT_LINKED_LIST_NODE_HEIGHT;
			linkedListArrowWidth = DEFAULT_LINKED_LIST_ARROW_WIDTH;
			linkedListArrowHeight = DEFAULT_LINKED_LIST_ARROW_HEIGHT;
			treeNodeWidth = DEFAULT_TREE_NODE_WIDTH;
			treeNodeHeight = DEFAULT_TREE_NODE_HEIGHT;
			treeNodeSpacingX = DEFAULT_TREE_NODE_SPACING_X;
			treeNodeSpacingY = DEFAULT_TREE_NODE_SPACING_Y;
		}

		/// <summary>
		/// Gives every cell one shared width that fits the longest string and never narrows it. For
		/// example, "hello" gives 5 * 10 + 8 = 58 &gt; 25, so all cells become 58 wide. Text width
		/// is estimated as characters times fontSize.
		/// </summary>
		private void setArrayDimensions( RecoArray array )
		{
			for ( int i = 0; i < array.Length; i++ )
			{
				if ( array.Elements[i].GetDataStructureType == RecoStructureRecognizer.RecoStructureType.STRING )
				{
					int stringWidth = ( ( RecoString )array.Elements[i] ).RecoTheString.Length * fontSize;
					if ( arrayCellWidth < ( stringWidth + DEFAULT_SPACE_WIDTH * 2 ) )
					{
						arrayCellWidth = ( stringWidth + DEFAULT_SPACE_WIDTH * 2 );
					}
				}
			}
		}

		/// <summary>
		/// Same widening rule as for arrays, applied to node width only; arrow width and node
		/// height are unchanged.
		/// </summary>
		private void setLinkedListDimensions( RecoLinkedList linkedList )
		{
			RecoLinkedList.LinkedListNode currentNode = linkedList.LinkedListHead;
			while ( currentNode != null )
			{
				if ( currentNode.data.GetDataStructureType == RecoStructureRecognizer.RecoStructureType.STRING )
				{
					int stringWidth = ( ( RecoString )currentNode.data ).RecoTheString.Length * fontSize;
					if ( linkedListNodeWidth < ( stringWidth + DEFAULT_SPACE_WIDTH * 2 ) )
					{
						linkedListNodeWidth = ( stringWidth + DEFAULT_SPACE_WIDTH * 2 );
					}
				}
				currentNode = currentNode.next;
			}
		}

		/// <summary>
		/// Visits every node recursively and gives all nodes one shared width. Height is untouched,
		/// so a long string turns the circles into wider ellipses.
		/// </summary>
		private void setTreeDimensions( RecoTree ourTree )
		{
			setTreeDimensionsHelper( ourTree.TreeRoot );
		}
		private void setTreeDimensionsHelper( RecoTree.TreeNode currentNode )
		{
			if ( currentNode != null )
			{
				if ( currentNode.data.GetDataStructureType == RecoStructureRecognizer.RecoStructureType.STRING )
				{
					int stringWidth = ( ( RecoString )currentNode.data ).RecoTheString.Length * fontSize;
					if ( treeNodeWidth < ( stringWidth + DEFAULT_SPACE_WIDTH * 2 ) )
					{
						treeNodeWidth = ( stringWidth + DEFAULT_SPACE_WIDTH * 2 );
					}
				}

				// A null children list marks a leaf.
				if ( ( currentNode.children != null ) )
				{
					for ( int i = 0; i < ( currentNode.children.Count ); i++ )
					{
						setTreeDimensionsHelper( ( RecoTree.TreeNode )currentNode.children[i] );
					}
				}
			}
		}
		#endregion

		// Redraw the current recognized data structure.
		public void redraw()
		{
			// Unlike drawDataStructure, this does nothing at all, not even a clear, when no
			// structure is set.
			if ( recoDataStructure != null )
			{
				drawDataStructure();
			}
		}

		//Resets the zoom factor and translation back to where we started.
		public void resetTransformation()
		{
			// Drops every accumulated zoom and pan but does not repaint; a redraw is needed
			// afterwards.
			if ( myGraphics != null )
			{
				myGraphics.ResetTransform();
				zoomFactor = 0;
			}
		}

		/// <summary>
		/// Depth is clamped at MAX_CHILD_SCALED, so structures nested deeper than 3 levels keep the
		/// level-3 size. At 0.6^3 = 0.216 the font becomes 2 and array cells 5.
		/// </summary>
		private void scaleDataStructure( int childLevel )
		{
			if ( childLevel < MAX_CHILD_SCALED )
			{
				scaleComponent( childLevel );
			}
			else
			{
				scaleComponent( MAX_CHILD_SCALED );
			}
		}

		/// <summary>
		/// Level 0 gives exactly the defaults. Level 1 gives font 6, array cell 15, list node 24,
		/// tree node 18 and tree spacing 48 by 36. This also discards any string widening, which is
		/// why callers run set*Dimensions again afterwards.
		/// </summary>
		private void scaleComponent( int childLevel )
		{
			fontSize = ( int )( DEFAULT_FONT_SIZE * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
			myFont = new Font( FontFamily.GenericMonospace.Name, fontSize );

			arrayCellWidth = ( int )( DEFAULT_ARRAY_CELL_WIDTH * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
			arrayCellHeight = ( int )( DEFAULT_ARRAY_CELL_HEIGHT * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );

			linkedListNodeWidth = ( int )( DEFAULT_LINKED_LIST_NODE_WIDTH * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
			linkedListNodeHeight = ( int )( DEFAULT_LINKED_LIST_NODE_HEIGHT * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
			linkedListArrowWidth = ( int )( DEFAULT_LINKED_LIST_ARROW_WIDTH * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
			linkedListArrowHeight = ( int )( DEFAULT_LINKED_LIST_ARROW_HEIGHT * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );

			treeNodeWidth = ( int )( DEFAULT_TREE_NODE_WIDTH * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
			treeNodeHeight = ( int )( DEFAULT_TREE_NODE_HEIGHT * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
			treeNodeSpacingX = ( int )( DEFAULT_TREE_NODE_SPACING_X * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
			treeNodeSpacingY = ( int )( DEFAULT_TREE_NODE_SPACING_Y * Math.Pow( CHILD_SCALE_FACTOR, childLevel ) );
		}

		/// <summary>
		/// Draws in two passes: all cell outlines first, while dsPen still has this array's colour,
		/// then contents, where nested draws recolour dsPen.
		/// </summary>
		public void drawArray( RecoArray someArray, int dsLocationX, int dsLocationY )
		{
			dsPen.Color = someArray.dataStructureColor;
			for ( int i = 0; i < someArray.Length; i++ )
			{
				// Cell i starts at x + i * arrayCellWidth.
				drawArrayCell( dsLocationX + i * arrayCellWidth, dsLocationY );
			}
			for ( int i = 0; i < someArray.Length; i++ )
			{
				if ( someArray.Elements[i].GetDataStructureType == RecoStructureRecognizer.RecoStructureType.STRING )
				{
					// Centres the text in the cell using the same characters * fontSize estimate.
					// For a 58-wide cell holding "hello" this gives x + 29 - 25, which equals the
					// 4-pixel padding.
					float xLocation = ( float )( dsLocationX + i * arrayCellWidth + ( arrayCellWidth / 2.0 - ( ( ( RecoString )someArray.Elements[i] ).RecoTheString.Length * fontSize / 2.0 ) ) );
					float yLocation = ( float )( dsLocationY + ( arrayCellHeight / 2.0 - fontSize / 2.0 ) );

					myGraphics.DrawString( ( ( RecoString )someArray.Elements[i] ).RecoTheString, myFont, stringBrush, xLocation, yLocation );
				}
				else
				{
					// The pointer arrow starts at the centre of the cell.
					int newX = ( int )( dsLocationX + i * arrayCellWidth + arrayCellWidth / 2.0 );
					int newY = ( int )( dsLocationY + arrayCellHeight / 2.0 );

					drawPointerArrow( newX, newY );

					// Depth is raised and sizes shrunk before the child is measured, so the child
					// is widened at its own scaled size.
					childDepth++;
					scaleDataStructure( childDepth );
					switch ( someArray.Elements[i].GetDataStructureType )
					{
						case ( RecoStructureRecognizer.RecoStructureType.ARRAY ):
						{
							setArrayDimensions( ( RecoArray )someArray.Elements[i] );
							// Only the child's first cell is centred under the arrow tip; the rest
							// extend to the right.
							drawArray( ( RecoArray )someArray.Elements[i], ( int )( newX - arrayCellWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
						case ( RecoStructureRecognizer.RecoStructureType.LINKEDLIST ):
						{
							setLinkedListDimensions( ( RecoLinkedList )someArray.Elements[i] );
							drawLinkedList( ( RecoLinkedList )someArray.Elements[i], ( int )( newX - linkedListNodeWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
						case ( RecoStructureRecognizer.RecoStructureType.TREE ):
						{
							setTreeDimensions( ( RecoTree )someArray.Elements[i] );
							drawTree( ( RecoTree )someArray.Elements[i], ( int )( newX - treeNodeWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
					}

					// Restores this array's depth and sizes. The following setArrayDimensions puts
					// back its widening; without it, later cells' text would be centred with the
					// narrower default width.
					childDepth--;
					scaleDataStructure( childDepth );

					setArrayDimensions( someArray );
				}
			}
		}

		/// <summary>
		/// Uses whatever cell size is current, so it must be called at the matching scale.
		/// </summary>
		private void drawArrayCell( int x, int y )
		{
			myGraphics.DrawRectangle( dsPen, x, y, arrayCellWidth, arrayCellHeight );
		}

		/// <summary>
		/// Also two passes: node and arrow outlines in this list's colour first, then contents.
		/// Node i starts at x + i * (node width + arrow width).
		/// </summary>
		public void drawLinkedList( RecoLinkedList ourLinkedList, int dsLocationX, int dsLocationY )
		{
			dsPen.Color = ourLinkedList.dataStructureColor;
			int i = 0;
			RecoLinkedList.LinkedListNode currentNode = ourLinkedList.LinkedListHead;
			while ( currentNode != null )
			{
				bool isTail = currentNode.next == null;

				drawLinkedListNode( dsLocationX + i * ( linkedListNodeWidth + linkedListArrowWidth ), dsLocationY, isTail );
				if ( !isTail )
				{
					// The arrow begins at the right edge of node i and fills the gap up to node i
					// + 1.
					drawLinkedListArrow( dsLocationX + linkedListNodeWidth + i * ( linkedListNodeWidth + linkedListArrowWidth ), dsLocationY );
				}
				i++;
				currentNode = currentNode.next;
			}
			i = 0;
			currentNode = ourLinkedList.LinkedListHead;
			while ( currentNode != null )
			{
				if ( currentNode.data.GetDataStructureType == RecoStructureRecognizer.RecoStructureType.STRING )
				{
					float xLocation = ( float )( dsLocationX + i * ( linkedListNodeWidth + linkedListArrowWidth ) + ( linkedListNodeWidth / 2.0 - ( ( ( RecoString )currentNode.data ).RecoTheString.Length * fontSize / 2.0 ) ) );
					// Text sits in the upper half of the node. A quarter of the height centres it
					// there; with height 40 and font 10 the offset is 10 - 5 = 5.
					float yLocation = ( float )( dsLocationY + ( linkedListNodeHeight / 4.0 - fontSize / 2.0 ) );

					myGraphics.DrawString( ( ( RecoString )currentNode.data ).RecoTheString, myFont, stringBrush, xLocation, yLocation );
				}
				else
				{
					int newX = ( int )( dsLocationX + i * ( linkedListNodeWidth + linkedListArrowWidth ) + linkedListNodeWidth / 2.0 );
					// The pointer starts at the centre of the node's upper half.
					int newY = ( int )( dsLocationY + linkedListNodeHeight / 4.0 );

					drawPointerArrow( newX, newY );

					childDepth++;
					scaleDataStructure( childDepth );
					switch ( currentNode.data.GetDataStructureType )
					{
						case ( RecoStructureRecognizer.RecoStructureType.ARRAY ):
						{
							setArrayDimensions( ( RecoArray )currentNode.data );
							drawArray( ( RecoArray )currentNode.data, ( int )( newX - arrayCellWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
						case ( RecoStructureRecognizer.RecoStructureType.LINKEDLIST ):
						{
							setLinkedListDimensions( ( RecoLinkedList )currentNode.data );
							drawLinkedList( ( RecoLinkedList )currentNode.data, ( int )( newX - linkedListNodeWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
						case ( RecoStructureRecognizer.RecoStructureType.TREE ):
						{
							setTreeDimensions( ( RecoTree )currentNode.data );
							drawTree( ( RecoTree )currentNode.data, ( int )( newX - treeNodeWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
					}

					childDepth--;
					scaleDataStructure( childDepth );

					// Re-widens for this list after restoring the scale, as in drawArray.
					setLinkedListDimensions( ourLinkedList );
				}
				i++;
				currentNode = currentNode.next;
			}
		}

		/// <summary>
		/// A rectangle split by a horizontal line at mid-height. The tail also gets a diagonal from
		/// the bottom-left corner to the right end of that dividing line.
		/// </summary>
		private void drawLinkedListNode( int x, int y, bool isTail )
		{
			myGraphics.DrawRectangle( dsPen, x, y, linkedListNodeWidth, linkedListNodeHeight );
			myGraphics.DrawLine( dsPen, x, y + linkedListNodeHeight / 2, x + linkedListNodeWidth, y + linkedListNodeHeight / 2 );
			if ( isTail )
			{
				myGraphics.DrawLine( dsPen, x, y + linkedListNodeHeight, x + linkedListNodeWidth, y + linkedListNodeHeight / 2 );
			}
		}

		/// <summary>
		/// Five segments: right from the lower half (at 0.75 of the height) to mid-width, up to
		/// 0.25 of the height, right to the next node, then two barbs of 20% of the width. With
		/// width and height 40 it runs from y + 30 up to y + 10, with barbs to (x + 32, y + 2) and
		/// (x + 32, y + 18). The arrow therefore leaves the lower half and enters the next node's
		/// upper half.
		/// </summary>
		private void drawLinkedListArrow( int x, int y )
		{
			myGraphics.DrawLine( dsPen, ( float )x, ( y + linkedListArrowHeight * 0.75F ), ( float )( x + linkedListArrowWidth / 2 ), ( y + linkedListArrowHeight * 0.75F ) );
			myGraphics.DrawLine( dsPen, ( float )( x + linkedListArrowWidth / 2 ), ( y + linkedListArrowHeight * 0.75F ), ( x + linkedListArrowWidth / 2F ), ( y + linkedListArrowHeight * SCALE_FACTOR ) );
			myGraphics.DrawLine( dsPen, ( x + linkedListArrowWidth / 2 ), ( y + linkedListArrowHeight * SCALE_FACTOR ), ( float )( x + linkedListArrowWidth ), ( y + linkedListArrowHeight * SCALE_FACTOR ) );
			myGraphics.DrawLine( dsPen, ( float )( x + linkedListArrowWidth ), ( y + linkedListArrowHeight * SCALE_FACTOR ), ( x + linkedListArrowWidth - 0.2F * linkedListArrowWidth ), ( y + linkedListArrowHeight * SCALE_FACTOR - 0.2F * linkedListArrowWidth ) );
			myGraphics.DrawLine( dsPen, ( float )( x + linkedListArrowWidth ), ( y + linkedListArrowHeight * SCALE_FACTOR ), ( x + linkedListArrowWidth - 0.2F * linkedListArrowWidth ), ( y + linkedListArrowHeight * SCALE_FACTOR + 0.2F * linkedListArrowWidth ) );
		}

		/// <summary>
		/// First tree pass, recursive: edges and node outlines only. Edges run from the parent
		/// centre to each child centre. Each ellipse's white fill then hides the edge ends inside
		/// it.
		/// </summary>
		private void drawTreeHelper( RecoTree.TreeNode currentNode, int x, int y, int level )
		{
			if ( currentNode != null )
			{
				level++;
				// Horizontal gap shrinks with the square of depth, where level is 1 at the root:
				// 80 / 1 = 80, 80 / 4 = 20, 80 / 9 = 8.
				int scaledDownSpace = ( int )( treeNodeSpacingX / Math.Pow( level, 2 ) );

				if ( ( currentNode.children != null ) )
				{
					// Centres the children's row under the parent's centre. For example, a parent
					// at 185, width 30 and 2 children give a row width of 2 * 30 + 80 = 140. The
					// first child is at 185 + 15 - 70 = 130, the second at 240, and their centres
					// 145 and 255 are symmetric about 200.
					int firstChildX = ( int )( x + treeNodeWidth / 2.0 - ( ( ( currentNode.children.Count * treeNodeWidth ) + ( currentNode.children.Count - 1 ) * scaledDownSpace ) / 2.0 ) );
					int firstChildY = y + treeNodeSpacingY;
					for ( int i = 0; i < ( currentNode.children.Count ); i++ )
					{
						float newX = firstChildX + i * ( treeNodeWidth + scaledDownSpace ) + treeNodeWidth / 2F;
						float newY = firstChildY + treeNodeHeight / 2F;
						myGraphics.DrawLine( dsPen, x + treeNodeWidth / 2F, y + treeNodeHeight / 2F, newX, newY );
					}
				}
				// The node is drawn after its edges so that its fill covers their start points.
				drawTreeNode( x, y );
				if ( ( currentNode.children != null ) )
				{
					// This must match the formula above and the one in drawTreeElement exactly, or
					// edges, outlines and contents will not line up.
					int firstChildX = ( int )( x + treeNodeWidth / 2.0 - ( ( ( currentNode.children.Count * treeNodeWidth ) + ( currentNode.children.Count - 1 ) * scaledDownSpace ) / 2.0 ) );
					int firstChildY = y + treeNodeSpacingY;
					for ( int i = 0; i < ( currentNode.children.Count ); i++ )
					{
						drawTreeHelper( ( RecoTree.TreeNode )currentNode.children[i], firstChildX + i * ( treeNodeWidth + scaledDownSpace ), firstChildY, level );
					}
				}
			}
		}

		/// <summary>
		/// Second tree pass: it walks the same layout again and draws only node contents, strings
		/// or nested structures.
		/// </summary>
		private void drawTreeElement( RecoTree ourTree, RecoTree.TreeNode currentNode, int x, int y, int level )
		{
			if ( currentNode != null )
			{
				level++;
				int scaledDownSpace = ( int )( treeNodeSpacingX / Math.Pow( level, 2 ) );

				if ( currentNode.data.GetDataStructureType == RecoStructureRecognizer.RecoStructureType.STRING )
				{
					// Centres the text in the ellipse with the characters * fontSize width
					// estimate.
					float xLocation = ( float )( x + ( treeNodeWidth / 2.0 - ( ( ( RecoString )currentNode.data ).RecoTheString.Length * fontSize / 2.0 ) ) );
					float yLocation = ( float )( y + ( treeNodeHeight / 2.0 - fontSize / 2.0 ) );

					myGraphics.DrawString( ( ( RecoString )currentNode.data ).RecoTheString, myFont, stringBrush, xLocation, yLocation );
				}
				else
				{
					int newX = ( int )( x + treeNodeWidth / 2.0 );
					int newY = ( int )( y + treeNodeHeight / 2.0 );

					drawPointerArrow( newX, newY );

					childDepth++;
					scaleDataStructure( childDepth );
					switch ( currentNode.data.GetDataStructureType )
					{
						case ( RecoStructureRecognizer.RecoStructureType.ARRAY ):
						{
							setArrayDimensions( ( RecoArray )currentNode.data );
							drawArray( ( RecoArray )currentNode.data, ( int )( newX - arrayCellWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
						case ( RecoStructureRecognizer.RecoStructureType.LINKEDLIST ):
						{
							setLinkedListDimensions( ( RecoLinkedList )currentNode.data );
							drawLinkedList( ( RecoLinkedList )currentNode.data, ( int )( newX - linkedListNodeWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
						case ( RecoStructureRecognizer.RecoStructureType.TREE ):
						{
							setTreeDimensions( ( RecoTree )currentNode.data );
							drawTree( ( RecoTree )currentNode.data, ( int )( newX - treeNodeWidth / 2.0 ), newY + DEFAULT_POINTER_ARROW_LENGTH );
							break;
						}
					}

					childDepth--;
					scaleDataStructure( childDepth );

					// Puts back this tree's shared node width after the nested draw reset it to
					// scaled defaults.
					setTreeDimensions( ourTree );
				}

				if ( ( currentNode.children != null ) )
				{
					int firstChildX = ( int )( x + treeNodeWidth / 2.0 - ( ( ( currentNode.children.Count * treeNodeWidth ) + ( currentNode.children.Count - 1 ) * scaledDownSpace ) / 2.0 ) );
					int firstChildY = y + treeNodeSpacingY;
					for ( int i = 0; i < ( currentNode.children.Count ); i++ )
					{
						drawTreeElement( ourTree, ( RecoTree.TreeNode )currentNode.children[i], firstChildX + i * ( treeNodeWidth + scaledDownSpace ), firstChildY, level );
					}
				}
			}
		}

		/// <summary>
		/// Both passes use one pen colour. Every white ellipse fill happens in the first pass, so
		/// none of them paints over text or nested structures drawn in the second.
		/// </summary>
		public void drawTree( RecoTree ourTree, int headX, int headY )
		{
			dsPen.Color = ourTree.dataStructureColor;
			drawTreeHelper( ourTree.TreeRoot, headX, headY, 0 );
			drawTreeElement( ourTree, ourTree.TreeRoot, headX, headY, 0 );
		}

		/// <summary>
		/// The white fill hides the parts of edges that fall inside the node.
		/// </summary>
		private void drawTreeNode( int x, int y )
		{
			SolidBrush plainSolidBrush = new SolidBrush( Color.White );
			myGraphics.FillEllipse( plainSolidBrush, x, y, treeNodeWidth, treeNodeHeight );
			myGraphics.DrawEllipse( dsPen, x, y, treeNodeWidth, treeNodeHeight );
		}

		/// <summary>
		/// Always black, pointing straight down from the tail, with barbs 5 pixels to each side and
		/// 10 pixels up from the tip.
		/// </summary>
		private void drawPointerArrow( int tailX, int tailY )
		{
			int headX = tailX;
			int headY = tailY + DEFAULT_POINTER_ARROW_LENGTH;
			Pen pointPen = new Pen( Color.Black );
			myGraphics.DrawLine( pointPen, tailX, tailY, headX, headY );
			myGraphics.DrawLine( pointPen, headX, headY, headX - DEFAULT_POINTER_ARROW_TIP_WIDTH / 2, headY - DEFAULT_POINTER_ARROW_TIP_HEIGHT );
			myGraphics.DrawLine( pointPen, headX, headY, headX + DEFAULT_POINTER_ARROW_TIP_WIDTH / 2, headY - DEFAULT_POINTER_ARROW_TIP_HEIGHT );
		}

		public void clearScreen()
		{
			SolidBrush plainSolidBrush = new SolidBrush( Color.White );
			if ( myGraphics != null )
			{
				paintPanelBackground();
				// Fills the panel-sized rectangle at the origin in the current, possibly
				// transformed, coordinates.
				myGraphics.FillRectangle( plainSolidBrush, 0, 0, handle.Width, handle.Height );
			}
		}

		// Paint the panel background
		public void paintPanelBackground()
		{
			// Fills a rectangle ten times the panel size, centred on the origin in transformed
			// coordinates, so the view stays covered after panning or zooming. Each zoom-out step
			// multiplies the size by 4. For example, at zoomFactor -2 a 400-wide panel gives 6400,
			// filled from -32000 to 32000.
			float newX = handle.Width;
			float newY = handle.Height;
			SolidBrush plainSolidBrush = new SolidBrush( Color.White );

			if ( zoomFactor < 0 )
			{
				for ( int i = 0; i < ( Math.Abs( zoomFactor ) ); i++ )
				{
					newX = newX * 4;
					newY = newY * 4;
				}
			}

			myGraphics.FillRectangle( plainSolidBrush, -5 * newX, -5 * newY, 10 * newX, 10 * newY );
		}

		/// <summary>
		/// Null-guarded setter for the text brush colour.
		/// </summary>
		private void setBrushColor( Color color )
		{
			if ( stringBrush != null )
			{
				stringBrush.Color = color;
			}
		}

		/// <summary>
		/// Null-guarded setter for the outline pen colour.
		/// </summary>
		private void setLineColor( Color color )
		{
			if ( dsPen != null )
			{
				dsPen.Color = color;
			}
		}

		public void zoomIn()
		{
			if ( zoomFactor < MAX_ZOOM_FACTOR )
			{
				zoomFactor++;
				if ( myGraphics != null )
				{
					// Scales about the point (width / 2, 0) of the current coordinates, so the
					// top-centre stays in place while content grows outward.
					myGraphics.TranslateTransform( handle.Width / 2F, 0 );
					// 1.25 and 0.8 are reciprocals, so one zoomIn and one zoomOut cancel out and
					// zoomFactor counts net steps.
					myGraphics.ScaleTransform( 1.25F, 1.25F );
					myGraphics.TranslateTransform( -handle.Width / 2F, 0 );

					// The background is repainted under the new transform before the structure is
					// drawn again.
					paintPanelBackground();

					redraw();
				}
			}
		}

		public void zoomOut()
		{
			if ( zoomFactor > ( -1 * MAX_ZOOM_FACTOR ) )
			{
				zoomFactor--;
				if ( myGraphics != null )
				{
					myGraphics.TranslateTransform( handle.Width / 2F, 0 );
					myGraphics.ScaleTransform( 0.8F, 0.8F );
					myGraphics.TranslateTransform( -handle.Width / 2F, 0 );

					paintPanelBackground();

					redraw();
				}
			}
		}

		/// <summary>
		/// Translating by a negative x shifts the content left, so the view moves right; the other
		/// three methods follow the same inverse pattern.
		/// </summary>
		public void translateRight()
		{
			if ( myGraphics != null )
			{
				paintPanelBackground();
				myGraphics.TranslateTransform( -TRANSLATE_X_FACTOR, 0 );

				redraw();
			}
		}

		public void translateLeft()
		{
			if ( myGraphics != null )
			{
				paintPanelBackground();
				myGraphics.TranslateTransform( TRANSLATE_X_FACTOR, 0 );

				redraw();
			}
		}

		public void translateUp()
		{
			if ( myGraphics != null )
			{
				paintPanelBackground();
				myGraphics.TranslateTransform( 0, TRANSLATE_Y_FACTOR );

				redraw();
			}
		}

		public void translateDown()
		{
			if ( myGraphics != null )
			{
				paintPanelBackground();
				myGraphics.TranslateTransform( 0, -TRANSLATE_Y_FACTOR );

				redraw();
			}
		}
	}
}
