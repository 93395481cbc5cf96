/*
 * Purgeable saga view contract that takes settings, an XmlApp and update and cancel callbacks, and
 * can show and save.
 */
using System;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Settings;

namespace DalveRo.SPO.App.Settings
{
    public interface ISettingsView : ISagaView, IPurgeable
    {
        void Initialize(Domain.Settings.Settings settings, XmlApp xmlapp, Action update, Action cancel);
        void ShowSettingsPage();
        void Save();
    }
}
