namespace VALVAVAN.ERG.Logic.Util
{
    /// <summary>
    /// Set of ints kept as an unbalanced binary search tree; inserting sorted values degrades it to
    /// a list and deepens the recursion.
    /// </summary>
    public class IntBinaryTree
    {

        class Node
        {
            public int value;
            public Node left;	//left child
            public Node right;	//right child
        }

        Node root = null;


        #region CTOR

        public IntBinaryTree()
        {
        }

        #endregion


        #region Public Methods

        public void Insert(int value)
        {
            Node newNode;

            newNode = new Node();
            newNode.value = value;

            if (IsTreeEmpty())
            {
                root = newNode;
                return;
            }

            InsertNode(newNode, root);  // start from the root

        }


        //inserts new node in tree
        //organizes left and right branches
        private void InsertNode(Node newNode, Node existingNode)
        {
            // Duplicates are ignored, so each value is stored once.
            if (existingNode.value == newNode.value)
            {
                return;
            }

            // Smaller values go left; larger ones fall through to the right branch.
            if (newNode.value < existingNode.value)
            {
                if (existingNode.left == null)
                {
                    existingNode.left = newNode;
                    return;
                }

                this.InsertNode(newNode, existingNode.left);    // keep going down to the left
                return;
            }

            // newNode.valus > existingNode.value
            if (existingNode.right == null)
            {
                existingNode.right = newNode;
                return;
            }

            this.InsertNode(newNode, existingNode.right);   // keep going down to the right

        }




        /// <summary>
        /// Returns false on an empty tree. Recursion depth equals tree height, so a very deep tree
        /// can exhaust the stack.
        /// </summary>
        public bool Find(int value)
        {
            if (root == null)
            {
                return false;
            }

            return this.FindNode(root, value); // start We start from root        
        }


        //finds the given node by traversing through organised tree
        private bool FindNode(Node node, int value)
        {
            if (node.value == value)
            {
                return true;
            }

            if (value < node.value)
            {
                if (node.left == null)
                {
                    return false;
                }

                return this.FindNode(node.left, value);
            }

            if (node.right == null)
            {
                return false;
            }

            return this.FindNode(node.right, value);

        }



        //checks whether the tree is empty or not
        public bool IsTreeEmpty()
        {
            return root == null;
        }

        #endregion

    }
}
