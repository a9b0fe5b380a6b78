using System.Collections.Generic;

/**
* Description: This class represents a LinkedNode, which is a data structure used to represent lists.
*
* @see (https://en.wikipedia.org/wiki/Linked_list Linked List)
**/
public class LinkedNode<T> {

	/*--------------------------------------------------------
	INSTANCE VARIABLES
	--------------------------------------------------------*/

	public LinkedNode<T> Parent;
	/// <summary>
	/// Only one child reference, so a node has at most one child; assigning it again replaces the
	/// earlier link.
	/// </summary>
	public LinkedNode<T> Child;
	public T Value;
	
	/*--------------------------------------------------------
	CONSTRUCTOR
	--------------------------------------------------------*/

	/**
	 * Constructs a LinkedNode with the provided value.
         *
         * @param value The value held by the LinkedNode.
         **/
        public LinkedNode ( T value ) { Value = value; }

        /*--------------------------------------------------------
        PUBLIC FUNCTIONS
        --------------------------------------------------------*/

        /**
        * Traverses all children from the subject to compile a list of descendent nodes.
        *
        * @param descendents The list of descendents to be compiled.
        **/
        public void GetDescendents( List<LinkedNode<T>> descendents ) {
                // Follows the Child chain nearest first and does not add this node. Results are
                // appended, not cleared. A cycle in the links would never end.
                for( var child = this; child.Child != null; child = child.Child ) descendents.Add( child.Child );
        }
               
        /**
	 * Traverses all parents from the subject to compile a list of ancestor nodes.
         *
         * @param ancestors The list of ancestors to be compiled.
         **/
	public void GetAncestors( List<LinkedNode<T>> ancestors ) {
		// Same walk over the Parent chain, nearest parent first, appended after anything already
		// in the list.
		for( var parent = this; parent.Parent != null; parent = parent.Parent ) ancestors.Add( parent.Parent );
	}
}
