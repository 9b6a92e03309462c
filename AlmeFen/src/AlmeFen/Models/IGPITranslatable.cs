/*
 * Declares what a translatable item exposes: export to a RemoteDocument with a log, existence and
 * deletion checks, used content and parent ids, translation from a RemoteDocument, and publishing
 * under one of four GPIPublishSetting values.
 */
using System.Collections.Generic;
using SOLVOFEN.SharedData.POCOs;

namespace AlmeFen.Models
{
    public enum GPIPublishSetting
    {
        DoNotPublish,
        PublishPagesAndBlocks,
        PublishOnlyBlocks,
        PublishOnlyChildBlocks
    }

    public interface IGPITranslatable
    {
        RemoteDocument CreateXliffFile(out string log);
        bool IsDeleted();
        bool Exists();
        IEnumerable<string> GetUsedContentIds(bool withName = false);
        bool Translate(RemoteDocument xliffFile);
        string Publish(GPIPublishSetting publishSetting);
        void SetPublishSetting(GPIPublishSetting publishSetting);
        IEnumerable<string> GetParentsIds();
    }
}
