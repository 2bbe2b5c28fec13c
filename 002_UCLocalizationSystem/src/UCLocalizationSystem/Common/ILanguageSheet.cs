/*
 * Sheets whose per-language cache DataContainer.Load refreshes and whose Dispose releases them.
 */
using System;

namespace UCLocalizationSystem.Common
{
    public interface ILanguageSheet : IDisposable
    {
        void LoadCache();
    }
}
