using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ArtDataSet;
using ArtNesting;
using CaldaRen;
using CydeDor;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 021 from the main window: FormNesting joins FormMain with the shared database.
    /// </summary>
    public class ArtNestingTests
    {
        [Fact]
        public void FormMainOpensNestingWithTheSharedDatabase()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                FormNesting nesting = Assert.IsType<FormNesting>(main.Modules["NESTING"]);
                Assert.Same(main, nesting.MdiParent);
                Assert.Same(main.DataBase, typeof(FormNesting).GetField("dataBase", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(nesting));
            }
        }
    }
}
