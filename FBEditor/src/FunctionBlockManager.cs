namespace FBEditor
{
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using Netron.GraphLib;
    using Netron.GraphLib.UI;
    using Zallanex.FunctionBlock.Core;

    /// <summary>
    ///     Provides behaviour for saving and opening diagram documents.
    /// </summary> 
    public class FunctionBlockManager
    { 
        /// <summary>
        /// Null when the site passed to the constructor is not a FunctionBlockDiagram; every other
        /// member then fails on first use.
        /// </summary>
        private FunctionBlockDiagram site;
        /// <summary>
        /// Boolean wires are packed 16 to a register, so registers 70 to 149 give room for 80 * 16
        /// = 1280 boolean wires. No check against BooleanRegisterEnd is made here.
        /// </summary>
        public const int BooleanRegisterStart = 70;
        public const int BooleanRegisterEnd = 149;
        /// <summary>
        /// Analog wires, block temporaries and instance registers share this range through
        /// GetUnusedTempRegister, 149 registers in all.
        /// </summary>
        public const int AnalogRegisterStart = 151;
        public const int AnalogRegisterEnd = 299;
        public const int NvRegisterStart = 32;
        public const int NvRegisterEnd = 63;

        /// <summary>
        /// Running counters for the labels shown on the diagram. Both the renumbering methods and
        /// the event handlers advance them.
        /// </summary>
        private ushort booleanCounter = 0;
        private ushort analogWireCounter = 0;
        private ushort lineCounter = 0;
        private ushort BlockCounter = 0;

        /// <summary>
        /// Allocation counters for register assignment, separate from the label counters.
        /// GetParsedBlocks resets them before each allocation pass.
        /// </summary>
        private ushort booleanCount = 0;
        private ushort analogCount = 0;
        private ushort nvCount = 0;

 
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="site"></param>
        public FunctionBlockManager(Netron.GraphLib.Interfaces.IGraphSite site)
        {
            this.site = site as FunctionBlockDiagram;
            // Handlers are attached only when the site is a FunctionBlockDiagram, so automatic
            // numbering and colouring depend on that type.
            if (this.site != null)
            {
                this.site.OnConnectionAdded += new Netron.GraphLib.ConnectionInfo(diagram_OnConnectionAdded);
                this.site.OnConnectionAdding += new Netron.GraphLib.ConnectionAdding(site_OnConnectionAdding);
                this.site.OnShapeAdded += new ShapeInfo(site_OnShapeAdded);
            }
        }

        /// <summary>
        /// Method to allocate block numbers to the Function block Shapes 
        /// </summary>
        public void RenumberFunctionBlocks()
        {
            // Renumber the block IDs
            BlockCounter = 0;
            // Blocks are numbered in collection order, so the numbers follow insertion order, not
            // grid position.
            foreach (Shape shape in site.Abstract.Shapes)
                if (typeof(FunctionBlockUIBase).IsInstanceOfType(shape)) shape.BlockNumber = "FB" + BlockCounter++.ToString();

            site.Invalidate();
        }
        /// <summary>
        /// Method to allocate wire numbers to the link shapes
        /// </summary>
        public void RenumberWires()
        {
            // Each of the three counters restarts at 0, so labels are dense again after wires have
            // been deleted.
            analogWireCounter = 0;
            booleanCounter = 0;
            this.lineCounter = 0;
            ArrayList renumberedLinks = new ArrayList();
 
            //Renumber all the links with number following the connector
            foreach (Connection connection in site.Abstract.Connections)
            {
                // A fan-out connector labels all its links at once. Links already labelled that
                // way are skipped when the loop reaches them, so each one keeps the shared number.
                if (!renumberedLinks.Contains(connection))
                {
                    FunctionBlockConnection link = connection as FunctionBlockConnection;
                    FunctionBlockConnector connector = connection.From as FunctionBlockConnector;
                    if (connector == null)
                        continue;
                   
                    // A connection whose From is not a FunctionBlockConnector is skipped above.
                    if (connector.DataType == DataType.Boolean)
                    {
                        // Every link leaving one connector is the same signal, so all of them
                        // share one wire number and one line number. For example, three links from
                        // one output all become "B4" / "L7".
                        if (connector.Connections.Count > 1)
                        {
                            ushort boolWireNumber = booleanCounter++;
                            ushort lineNumber = this.lineCounter++;
                            foreach (Connection conn in connector.Connections)
                            {
                                ((FunctionBlockConnection)conn).Text = "B" + boolWireNumber.ToString();
                                ((FunctionBlockConnection)conn).LineNumber = "L" + lineNumber.ToString();
                                renumberedLinks.Add(conn);
                            }
                        }
                        else
                        {
                            // Post-increment: the current value is used, then the counter
                            // advances.
                            link.Text = "B" + booleanCounter++;
                            link.LineNumber = "L" + this.lineCounter++;
                        }
                    }
                    else
                    {
                        if (connector.Connections.Count > 1)
                        {
                            ushort analogWireNumber = analogWireCounter++;
                            ushort lineNumber = this.lineCounter++;
                            foreach (Connection conn in connector.Connections)
                            {
                                ((FunctionBlockConnection)conn).Text = "R" + analogWireNumber.ToString();
                                ((FunctionBlockConnection)conn).LineNumber = "L" + lineNumber.ToString();
                                renumberedLinks.Add(conn);
                            }
                        }
                        else
                        {
                            link.Text = "R" + analogWireCounter++;
                            link.LineNumber = "L" + lineCounter++;
                        }
                    }
                }
            }
            site.Invalidate();
        }
        
        /// <summary>
        /// Method to set the initial values of the the counters used to allocated the 
        /// Wire and Block Numbers
        /// </summary>
        public void ResetwireNumbers()
        {
            booleanCounter = 0;
            analogWireCounter = 0;
            lineCounter = 0;
            BlockCounter = 0;
        }
        /// <summary>
        /// Method to save the diagram window to a file
        /// </summary>
        /// <param name="fileName">
        ///     File name to which the file is to be saved
        /// </param>
        /// <returns>True, if the file is successfully saved</returns>
        public bool SaveAsFile(string fileName)
        {
            return site.SaveAs(fileName);
        }
        /// <summary>
        /// Method to save the current content of the diagram window as an image file
        /// </summary>
        /// <param name="fileName">
        ///     Name of the image file to which the file is to be saved
        /// </param>
        public void SaveImage(string fileName)
        {
            site.SaveImage2(fileName);
        }
        /// <summary>
        /// Method to open a .dat file that contains the diagram window contents
        /// </summary>
        /// <param name="fileName">
        ///     Path and Name of the file which is to be opened
        /// </param>
        public void OpenFile(string fileName)
        {
            site.Open(fileName);
        }
        /// <summary>
        /// Method to hide all the link labels
        /// </summary>
        public void HideAllConnectionLabels()
        {
            foreach (Connection conn in site.Abstract.Connections)
            {
                conn.ShowLabel = false;
                conn.LinesVisible = false;
            }
            site.Invalidate();
        }

        /// <summary>
        /// Method to display all the link labels
        /// </summary>
        public void ShowAllConnectionLabels()
        {
            foreach (Connection conn in site.Abstract.Connections)
            {
                conn.ShowLabel = true;
                conn.LinesVisible = true;
            }
            site.Invalidate();
        }

        /// <summary>
        /// Method to increment the value of the block counters
        /// </summary>
        private string GetNextBlockNumber()
        {
            // Tests lineCounter, not BlockCounter, so block numbering falls back to "FB0" only
            // once the line counter is saturated.
            if (lineCounter >= ushort.MaxValue)
                return "FB" + ((ushort)0).ToString();
            else
                return ("FB" + BlockCounter++.ToString()).ToString();
        }
        /// <summary>
        /// Method to increment the value of the lines counters
        /// </summary>
        private string GetNextLineNumber()
        {
            // Once the counter reaches ushort.MaxValue, every further label is "L0" and the
            // counter stops advancing, so it never wraps through overflow.
            if (lineCounter >= ushort.MaxValue)
                return "L" + ((ushort)0).ToString();
            else
                return ("L" + lineCounter++.ToString()).ToString();
        }

        /// <summary>
        /// Method to increment the value of the boolean wire counters
        /// </summary>
        private string GetNextBooleanWireumber()
        {
            if (booleanCounter >= ushort.MaxValue)
                return "B" + ((ushort)0).ToString();
            else
                return ("B" + booleanCounter++.ToString()).ToString();
        }
        /// <summary>
        /// Method to increment the value of the analog wire counters
        /// </summary>
        private string GetNextAnalogWireumber() 
        {
            if (analogWireCounter >= ushort.MaxValue)
                return "R" + ((ushort)0).ToString();
            else
                return ("R" + analogWireCounter++.ToString()).ToString();
        }
        /// <summary>
        /// Method to get an array of shapes sorted by logic cell number as row -major order
        /// to generate the feedback connection block by block in case of UCA networks
        /// </summary>
        /// <returns>array of shapes in logic cell as per row-major order</returns>
        public FunctionBlockUIBase[] GetParsedBlocks()
        {
            GraphAbstract abstractDiagram = site.Abstract;
            ShapeCollection coll = new ShapeCollection();
            foreach (Shape shape in abstractDiagram.Shapes)
                if (typeof(FunctionBlockUIBase).IsInstanceOfType(shape)) 
                    if (shape.GetType() != typeof(FunctionBlockHideUnHide)) 
                        coll.Add(shape);
            
            // Comment blocks that derive from FunctionBlockUIBase are still included. Only
            // FunctionBlockHideUnHide is left out.
            FunctionBlockUIBase[] blocks = new FunctionBlockUIBase[coll.Count];
            
            int col = 0;
            FunctionBlockUIBase block;
            foreach (Shape shape in coll) //iterating through the clone of the shapes collection
            {
                block=(FunctionBlockUIBase)(Shape)shape;
                blocks[col++] = block;
                // Row and Col have to be set before GetSortedShapes reads them.
                AllocateCellNumber(block); 
            }
            // The counters are reset before allocation, so repeated calls give the same register
            // addresses for the same diagram.
            booleanCount = 0;
            nvCount = 0;
            analogCount = 0;
            FunctionBlockUIBase[] shapes =GetSortedShapes(blocks);
            // Runs after sorting, but it walks site.Abstract order, not the sorted array, so
            // register numbers do not follow the row-major order.
            AllocateRegisters();
            return shapes; 
        }

        /// <summary>
        /// Allocates the registers for generating the binary code
        /// </summary>
        public void AllocateRegisters()
        {

            // First pass clears every source connector's flag. That way the second pass gives one
            // register to each connector, shared by all its links.
            foreach (Connection connection in site.Abstract.Connections)
            {
                FunctionBlockConnector connector = connection.From as FunctionBlockConnector;
                if (connector != null)
                    connector.RegisterAlloted = false;
            }

            foreach (Connection connection in site.Abstract.Connections)
            {
                
                FunctionBlockConnection link = connection as FunctionBlockConnection;
                FunctionBlockConnector connector = connection.From as FunctionBlockConnector;
               
                if (connector != null)
                {
                    if (connector.DataType == DataType.Boolean)
                    {
                        // The first link seen for a connector reserves a register and bit for the
                        // whole fan-out. Bit position = count % 16 and register = 70 + count / 16,
                        // so the 18th boolean (count 17) gets register 71, bit 1.
                        if ((connector.Connections.Count >=1) && (!connector.RegisterAlloted))
                        {
                            ushort register = (ushort)(BooleanRegisterStart + (booleanCount/16));
                            ushort bitPosition = (ushort)(booleanCount % 16);
                            booleanCount++;
                            foreach (Connection conn in connector.Connections)
                            {
                                FunctionBlockConnection boolConn = conn as FunctionBlockConnection;
                                FunctionBlockConnector boolConnector = conn.From as FunctionBlockConnector;
                                boolConn.RegisterAddress = register;
                                boolConn.BitPosition = bitPosition;
                                boolConnector.RegisterAlloted = true;
                            }
                        }
                        else if (connector.Connections.Count >= 1 && connector.RegisterAlloted)
                        {
                            // Later links from an already allocated connector copy the address
                            // from its first connection.
                            link.RegisterAddress = ((FunctionBlockConnection)connector.Connections[0]).RegisterAddress;
                            link.BitPosition = ((FunctionBlockConnection)connector.Connections[0]).BitPosition;
                        }
                    }
                    else
                    { 
                        if (connector.Connections.Count >= 1 && (!connector.RegisterAlloted))
                        {
                            // Analog wires take whole registers from the same pool as the block
                            // temporaries below. Wires are allocated first, so temporaries come
                            // after them.
                            ushort register = GetUnusedTempRegister();
                            foreach (Connection conn in connector.Connections)
                            {
                                (conn as FunctionBlockConnection).RegisterAddress = register;
                                (conn.From as FunctionBlockConnector).RegisterAlloted = true;
                            }
                        }
                    }
                }
            }

            //Code to allocate the registers reqiured in count etc for all the function blocks
            foreach (Shape shape in site.Abstract.Shapes)
            {
                // Every shape except comments has to implement ICodeGenerator; any other shape
                // makes the cast null and throws on the next line.
                if (!(shape is FunctionBlockComments))
                {
                    ICodeGenerator block = shape as ICodeGenerator;
                    if (block.RequiredTempRegisters > 0)
                    {
                        ushort[] tempRegisters = new ushort[block.RequiredTempRegisters];
                        for (int i = 0; i < block.RequiredTempRegisters; i++)
                        {
                            tempRegisters[i] = GetUnusedTempRegister();
                        }
                        block.AllocateTempRegisters(tempRegisters);
                    }
                    if (block.RequiredNvRegisters > 0)
                    {
                        ushort[] NvRegisters = new ushort[block.RequiredNvRegisters];
                        for (int i = 0; i < block.RequiredNvRegisters; i++)
                        {
                            NvRegisters[i] = GetUnusedNvRegister();
                        }
                        block.AllocateNvRegisters(NvRegisters);
                    }
                    if (block.RequiredInstanceRegisters > 0)
                    {
                        ushort[] InstanceRegisters = new ushort[block.RequiredInstanceRegisters];
                        for (int i = 0; i < block.RequiredInstanceRegisters; i++)
                        {
                            // Instance registers come from the same pool as the wires and
                            // temporaries, so no two of them share a register.
                            InstanceRegisters[i] = GetUnusedTempRegister();
                        }
                        block.AllocateInstanceRegisters(InstanceRegisters);
                    }
 
                }
            }

        }

        private ushort GetUnusedTempRegister()
        {
            // Throws once the next address would pass 299, which is 149 registers in all.
            // GetParsedBlocks lets the exception through to its caller.
            if ((AnalogRegisterStart + analogCount) > AnalogRegisterEnd)
                throw new Exception("Temporary Registers Exhausted !!");
            return (ushort)((AnalogRegisterStart + analogCount++));
        }
        private ushort GetUnusedNvRegister()
        {
            // 32 non-volatile registers (32 to 63) are shared by all blocks.
            if ((NvRegisterStart + nvCount) > NvRegisterEnd)
                throw new Exception("Non Volatile Registers Exhausted !!");
            return (ushort)((NvRegisterStart + nvCount++));
        }
              

        /// <summary>
        /// The array is sorted in place and also returned. Bubble sort is stable, so sorting by
        /// column and then by row gives row-major order: rows ascending, and columns ascending
        /// within a row.
        /// </summary>
        public static FunctionBlockUIBase[] GetSortedShapes(FunctionBlockUIBase[] fbs)
        {
            // Sort all the blocks by Columns
            for (int i = fbs.Length - 1; i > 0; i--)
            {
                for (int j = 0; j < i; j++)
                {
                    if (fbs[j].Col > fbs[j + 1].Col)
                    {
                        FunctionBlockUIBase temp = fbs[j];
                        fbs[j] = fbs[j + 1];
                        fbs[j + 1] = temp;
                    }
                }
            }
            // Now sort by Rows
            for (int i = fbs.Length - 1; i > 0; i--)
            {
                for (int j = 0; j < i; j++)
                {
                    if (fbs[j].Row > fbs[j + 1].Row)
                    {
                        FunctionBlockUIBase temp = fbs[j];
                        fbs[j] = fbs[j + 1];
                        fbs[j + 1] = temp;
                    }
                }
            }
            return fbs;
        }

        /// <summary>
        /// Method to generate the cell numbers for the function blocks
        /// </summary>
        /// <param name="fb">the shape for which the cell number is to be allocated</param>
        public void AllocateCellNumber(FunctionBlockUIBase fb)
        {

            ushort row = 0;
            ushort col = 0;
            // Grid cells are 80 units square and numbered from 1. For example, a block at (170,
            // 90) gets Row 2, Col 3. The row is left at 0 when X is 0, and the column when Y is 0,
            // so blocks on the top or left edge fall into row or column 1.
            if (fb.Location.X != 0)
                row = (ushort)(fb.Location.Y / 80);
            if (fb.Location.Y != 0)
                col = (ushort)(fb.Location.X / 80);
            fb.Row = (ushort)(row + 1);
            fb.Col = (ushort)(col + 1);
            
        }
        #region Event Handlers

        /// <summary>
        /// Eventhandler for the link added event.
        /// Numbers the link as per the connector
        /// </summary>
        private bool diagram_OnConnectionAdded(object sender, Netron.GraphLib.ConnectionEventArgs e)
        {

            FunctionBlockConnection link = e.Connection as FunctionBlockConnection;
            FunctionBlockConnector connector = link.From as FunctionBlockConnector;
            if (connector != null)
            {
                if (connector.DataType == DataType.Boolean)
                {
                    // Connections already holds the new link, so a count above 1 means fan-out.
                    // The new link reuses the labels of the first link.
                    if (connector.Connections.Count > 1)
                    {
                        link.Text = connector.Connections[0].Text;
                        link.LineNumber = connector.Connections[0].LineNumber;
                    }
                    else
                    {
                        link.Text = GetNextBooleanWireumber().ToString();
                        link.LineNumber = GetNextLineNumber().ToString();
                    }
                }
                else
                {
                    if (connector.Connections.Count > 1)
                    {
                        link.Text = connector.Connections[0].Text;
                        link.LineNumber = connector.Connections[0].LineNumber;
                    }
                    else
                    {
                        link.Text = GetNextAnalogWireumber().ToString();
                        link.LineNumber = GetNextLineNumber().ToString();
                        
                    }
                }
            }

            // Always accepts the connection.
            return true;
            
            
            
        }

        /// <summary>
        /// Evnethandler for the link added event
        /// Colors the link as per the data type of the connector
        /// </summary>
        private void site_OnConnectionAdding(Connection sender, System.ComponentModel.CancelEventArgs e)
        {
            FunctionBlockConnection link = sender as FunctionBlockConnection;
            FunctionBlockConnector connector = link.From as FunctionBlockConnector;
            if (connector != null)
            {
                // Link colour encodes the data type: dark grey for boolean, green for analog.
                if (connector.DataType == DataType.Boolean)
                {
                    link.Pen.Color = System.Drawing.Color.DarkGray;
                }
                else
                {
                    link.Pen.Color = System.Drawing.Color.Green;
                }
            }
        }


        /// <summary>
        /// Eventhandler for the shape added event.
        /// Numbers the block as per the connector
        /// </summary>
        private void site_OnShapeAdded(object sender, Shape shape)
        {
            // A failure in numbering is swallowed so it cannot stop the shape being added. The
            // shape is then left without a new block number.
            try
            {
                shape.BlockNumber = GetNextBlockNumber().ToString();
                site.Invalidate();
            }
            catch (Exception)
            {

            }
        }

        #endregion

    }
}
