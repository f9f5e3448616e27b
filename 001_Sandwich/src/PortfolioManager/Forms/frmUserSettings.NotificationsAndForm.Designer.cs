namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmUserSettings
    {
        private void InitializeComponentPart8()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUserSettings));
            lblMaxClipSize.PrivacyModeReplacementText = "***";
            lblMaxClipSize.Size = new System.Drawing.Size(121, 20);
            lblMaxClipSize.TabIndex = 6;
            lblMaxClipSize.Text = "Max Clip Size";
            lblMaxClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblMaxClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblMinClipSize
            // 
            lblMinClipSize.AutoSize = true;
            lblMinClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinClipSize.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblMinClipSize.HideInPrivacyMode = false;
            lblMinClipSize.LabelType = CustomControls.swLabel.Type.SubText;
            lblMinClipSize.Location = new System.Drawing.Point(230, 0);
            lblMinClipSize.Name = "lblMinClipSize";
            lblMinClipSize.PrivacyModeReplacementText = "***";
            lblMinClipSize.Size = new System.Drawing.Size(121, 20);
            lblMinClipSize.TabIndex = 5;
            lblMinClipSize.Text = "Min Clip Size";
            lblMinClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblMinClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblOrderbookLevel
            // 
            lblOrderbookLevel.AutoSize = true;
            lblOrderbookLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            lblOrderbookLevel.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblOrderbookLevel.HideInPrivacyMode = false;
            lblOrderbookLevel.LabelType = CustomControls.swLabel.Type.SubText;
            lblOrderbookLevel.Location = new System.Drawing.Point(103, 0);
            lblOrderbookLevel.Name = "lblOrderbookLevel";
            lblOrderbookLevel.PrivacyModeReplacementText = "***";
            lblOrderbookLevel.Size = new System.Drawing.Size(121, 20);
            lblOrderbookLevel.TabIndex = 4;
            lblOrderbookLevel.Text = "Orderbook Level";
            lblOrderbookLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblOrderbookLevel.WidgetLabelFontSize = 15F;
            // 
            // lblCustom
            // 
            lblCustom.AutoSize = true;
            lblCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            lblCustom.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblCustom.HideInPrivacyMode = false;
            lblCustom.LabelType = CustomControls.swLabel.Type.SubText;
            lblCustom.Location = new System.Drawing.Point(33, 110);
            lblCustom.Name = "lblCustom";
            lblCustom.PrivacyModeReplacementText = "***";
            lblCustom.Size = new System.Drawing.Size(64, 30);
            lblCustom.TabIndex = 3;
            lblCustom.Text = "Custom";
            lblCustom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblCustom.WidgetLabelFontSize = 15F;
            // 
            // lblAggressive
            // 
            lblAggressive.AutoSize = true;
            lblAggressive.Dock = System.Windows.Forms.DockStyle.Fill;
            lblAggressive.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblAggressive.HideInPrivacyMode = false;
            lblAggressive.LabelType = CustomControls.swLabel.Type.SubText;
            lblAggressive.Location = new System.Drawing.Point(33, 80);
            lblAggressive.Name = "lblAggressive";
            lblAggressive.PrivacyModeReplacementText = "***";
            lblAggressive.Size = new System.Drawing.Size(64, 30);
            lblAggressive.TabIndex = 2;
            lblAggressive.Text = "Aggressive";
            lblAggressive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblAggressive.WidgetLabelFontSize = 15F;
            // 
            // lblNeutral
            // 
            lblNeutral.AutoSize = true;
            lblNeutral.Dock = System.Windows.Forms.DockStyle.Fill;
            lblNeutral.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblNeutral.HideInPrivacyMode = false;
            lblNeutral.LabelType = CustomControls.swLabel.Type.SubText;
            lblNeutral.Location = new System.Drawing.Point(33, 50);
            lblNeutral.Name = "lblNeutral";
            lblNeutral.PrivacyModeReplacementText = "***";
            lblNeutral.Size = new System.Drawing.Size(64, 30);
            lblNeutral.TabIndex = 1;
            lblNeutral.Text = "Neutral";
            lblNeutral.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblNeutral.WidgetLabelFontSize = 15F;
            // 
            // lblPassive
            // 
            lblPassive.AutoSize = true;
            lblPassive.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPassive.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblPassive.HideInPrivacyMode = false;
            lblPassive.LabelType = CustomControls.swLabel.Type.SubText;
            lblPassive.Location = new System.Drawing.Point(33, 20);
            lblPassive.Name = "lblPassive";
            lblPassive.PrivacyModeReplacementText = "***";
            lblPassive.Size = new System.Drawing.Size(64, 30);
            lblPassive.TabIndex = 0;
            lblPassive.Text = "Passive";
            lblPassive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblPassive.WidgetLabelFontSize = 15F;
            // 
            // lblAdaptiveChaseDefaultsDescription
            // 
            lblAdaptiveChaseDefaultsDescription.Dock = System.Windows.Forms.DockStyle.Top;
            lblAdaptiveChaseDefaultsDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblAdaptiveChaseDefaultsDescription.HideInPrivacyMode = false;
            lblAdaptiveChaseDefaultsDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblAdaptiveChaseDefaultsDescription.Location = new System.Drawing.Point(0, 32);
            lblAdaptiveChaseDefaultsDescription.Name = "lblAdaptiveChaseDefaultsDescription";
            lblAdaptiveChaseDefaultsDescription.Padding = new System.Windows.Forms.Padding(3, 0, 10, 0);
            lblAdaptiveChaseDefaultsDescription.PrivacyModeReplacementText = "***";
            lblAdaptiveChaseDefaultsDescription.Size = new System.Drawing.Size(592, 24);
            lblAdaptiveChaseDefaultsDescription.TabIndex = 79;
            lblAdaptiveChaseDefaultsDescription.Text = "Choose your defaults for your chosen strategy";
            lblAdaptiveChaseDefaultsDescription.WidgetLabelFontSize = 15F;
            // 
            // lblAdaptiveChaseDefaults
            // 
            lblAdaptiveChaseDefaults.Dock = System.Windows.Forms.DockStyle.Top;
            lblAdaptiveChaseDefaults.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblAdaptiveChaseDefaults.HideInPrivacyMode = false;
            lblAdaptiveChaseDefaults.LabelType = CustomControls.swLabel.Type.PlainText;
            lblAdaptiveChaseDefaults.Location = new System.Drawing.Point(0, 0);
            lblAdaptiveChaseDefaults.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblAdaptiveChaseDefaults.Name = "lblAdaptiveChaseDefaults";
            lblAdaptiveChaseDefaults.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblAdaptiveChaseDefaults.PrivacyModeReplacementText = "***";
            lblAdaptiveChaseDefaults.Size = new System.Drawing.Size(592, 32);
            lblAdaptiveChaseDefaults.TabIndex = 60;
            lblAdaptiveChaseDefaults.Text = "Adaptive Chase Defaults";
            lblAdaptiveChaseDefaults.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblAdaptiveChaseDefaults.WidgetLabelFontSize = 15F;
            // 
            // frmUserSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(1296, 855);
            Controls.Add(pnlAlgoDefaults);
            Controls.Add(pnlHotKeys);
            Controls.Add(pnlTelegram);
            Controls.Add(pnlToastNotifications);
            Controls.Add(pnlGeneral);
            Controls.Add(pnlTrading);
            Controls.Add(pnlInputBoxes);
            Controls.Add(pnlTradeConfirmations);
            Controls.Add(pnlRadioButtons);
            Controls.Add(pnlFooter);
            Controls.Add(pnlHeader);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmUserSettings";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Sandwich";
            Load += frmUserSettings_Load;
            pnlRadioButtons.ResumeLayout(false);
            pnlGeneral.ResumeLayout(false);
            pnlApiKeyExpiry.ResumeLayout(false);
            pnlApiKeyExpiryHolder.ResumeLayout(false);
            pnlHideDust.ResumeLayout(false);
            pnlHideDustHolder.ResumeLayout(false);
            pnlRemoveCompletedOrders.ResumeLayout(false);
            pnlDarkTheme.ResumeLayout(false);
            pnlPrivacyMode.ResumeLayout(false);
            pnlUserCurrency.ResumeLayout(false);
            pnlUserCurrencyHolder.ResumeLayout(false);
            pnlIP.ResumeLayout(false);
            pnlAccount.ResumeLayout(false);
            pnlChart.ResumeLayout(false);
            pnlCandleChartHolder.ResumeLayout(false);
            pnlFooter.ResumeLayout(false);
            pnlInputBoxes.ResumeLayout(false);
            pnlShowSelectAndExecute.ResumeLayout(false);
            pnlShowIncrementButtons.ResumeLayout(false);
            pnlPriceWidgetIncrements.ResumeLayout(false);
            tpnlPriceWidgetIncrements.ResumeLayout(false);
            pnlQuickFillIncrements.ResumeLayout(false);
            tpnlQuickFillIncrements.ResumeLayout(false);
            pnlIncrementQuickFill.ResumeLayout(false);
            pnlQuantityInputBox.ResumeLayout(false);
            pnlQuantityInputBox.PerformLayout();
            tpnlQuantityInputBoxes.ResumeLayout(false);
            pnlDefaultMaxSlippage.ResumeLayout(false);
            pnlDefaultMaxSlippageHolder.ResumeLayout(false);
            pnlFatFinger.ResumeLayout(false);
            pnlFatFingerProtectionHolder.ResumeLayout(false);
            pnlTradeConfirmations.ResumeLayout(false);
            pnlOrderAmendConfirmation.ResumeLayout(false);
            pnlOrderCancelConfirmation.ResumeLayout(false);
            pnlQuickTradeConfirmation.ResumeLayout(false);
            pnlMarketCloseConfirmation.ResumeLayout(false);
            pnlOrderPlacementConfirmation.ResumeLayout(false);
            pnlToastNotifications.ResumeLayout(false);
            pnlShowForFills.ResumeLayout(false);
            pnlDoNotDisturb.ResumeLayout(false);
            pnlNotificationScreen.ResumeLayout(false);
            pnlNotificationScreenHolder.ResumeLayout(false);
            pnlNotificationPosition.ResumeLayout(false);
            pnlNotificationPositionHolder.ResumeLayout(false);
            pnlMaxNotificationCount.ResumeLayout(false);
            pnlMaxNotificationCountHolder.ResumeLayout(false);
            pnlHeader.ResumeLayout(false);
            pnlTrading.ResumeLayout(false);
            pnlQuickTrading.ResumeLayout(false);
            tpnlQuickTrading.ResumeLayout(false);
            tpnlQuickTrading.PerformLayout();
            pnlTelegram.ResumeLayout(false);
            pnlExcludeTestnet.ResumeLayout(false);
            pnlTelegramPrivacyMode.ResumeLayout(false);
            pnlAutoPing.ResumeLayout(false);
            tpnlAutoPing.ResumeLayout(false);
            pnlAuthoriseTelegramAccount.ResumeLayout(false);
            tpnlAuthoriseTelegramAccount.ResumeLayout(false);
            pnlTGAuthAccountBorder.ResumeLayout(false);
            pnlTelegramAPIToken.ResumeLayout(false);
            pnlTelegramAPITokenHolder.ResumeLayout(false);
            pnlTelgramBotEnabled.ResumeLayout(false);
            pnlTelegramSetup.ResumeLayout(false);
            pnlHotKeys.ResumeLayout(false);
            pnlHotKeysEnabled.ResumeLayout(false);
            pnlAlgoDefaults.ResumeLayout(false);
            pnlMaxSlippageOptions.ResumeLayout(false);
            tpnlMaxSlippageOptions.ResumeLayout(false);
            tpnlMaxSlippageOptions.PerformLayout();
            pnlCloseDefaults.ResumeLayout(false);
            tpnlCloseDefaults.ResumeLayout(false);
            pnlUpDownButton.ResumeLayout(false);
            pnlCloseDefaultsBorder.ResumeLayout(false);
            pnlChaseWickDefaults.ResumeLayout(false);
            tpnlChaseWickDefaults.ResumeLayout(false);
            tpnlChaseWickDefaults.PerformLayout();
            pnlAdaptiveChaseDefaults.ResumeLayout(false);
            tpnlAdaptiveChaseDefaults.ResumeLayout(false);
            tpnlAdaptiveChaseDefaults.PerformLayout();
            ResumeLayout(false);
        }
    }
}
