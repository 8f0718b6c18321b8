using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using Cellular;
using Microsoft.Win32;
using OpenXmlLib;
using VisaControl;
namespace IXTEVIO
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Set before InitializeComponent so both already exist while the XAML loads.
            StartTime = DateTime.Now;
            LimitDataList = new List<LimitData>();
            InitializeComponent();
        }
    }
}
