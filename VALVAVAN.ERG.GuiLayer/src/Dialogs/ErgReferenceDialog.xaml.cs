/*
 * Wraps a reference viewer in a window fixed to the ERG topic type and forwards file, document and
 * topic display requests to it. The caller must set ReferenceMediator before the window loads,
 * because Window_Loaded builds the viewer's link intercepter from it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using VALVAVAN.ERG.GuiLayer.ReferenceEngine.Controls;
using VALVAVAN.ERG.Logic.ReferenceEngine;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;

namespace VALVAVAN.ERG.GuiLayer.Dialogs
{
	/// <summary>
	/// Interaction logic for ErgReferenceDialog.xaml
	/// </summary>
	public partial class ErgReferenceDialog : Window
	{
		public ReferenceMediator ReferenceMediator { get; set; }

		public ErgReferenceDialog()
		{
			InitializeComponent();
			mReferenceViewer.TopicType = ReferenceFactory.Instance.CreateTopicType(ReferenceTopicTypeTag.ERG);
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
		    mReferenceViewer.LinkIntercepter = ReferenceViewer.CreateReferenceLinkIntercepter(ReferenceMediator);
        }

        public void ShowFile(String fileName, ReferenceTopicType topicType)
        {
            mReferenceViewer.ShowFile(fileName, topicType);
        }

		public void ShowReferenceDocument(ReferenceDocument document)
		{
			mReferenceViewer.ShowDocument(document);
		}
        
		public void ShowReferenceTopic(ReferenceTopic topic)
		{
			mReferenceViewer.ShowTopic(topic);
		}

	    private void windowClosing(object sender, CancelEventArgs e)
	    {
            // The owner is cleared while closing so the closed dialog no longer stays attached to
            // the window that opened it.
            Owner = null;
        }
	}
}
