/*
 * Declares what the app needs for savings targets: the list of target classes, creating a target
 * and confirming it by id, the deposit terms as text, editing, setting, reading and removing a
 * target's picture, and refreshing the whole list. Every member except GetTargetsDictionary is
 * asynchronous.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Models;

namespace Jaltario.Api.Common.Managers
{
    /// <summary>
    /// Цели: создание, изменение, картинки целей и обновление их списка.
    /// </summary>
    public interface ITargetsManager
    {
        List<TargetClass> GetTargetsDictionary();

        Task<bool> TargetCreateConfirmAsync(string id);

        Task<string> TargetCreateDepositTermsAsync();

        Task<Target> TargetCreateAsync(TargetType type, string name, string comment, DateTimeOffset date, string amount, bool withoutClaim, string currencyCode = "", byte[] fileData = null);

        Task<bool> TargetEditAsync(string id, string name, string comment, DateTimeOffset date, string amount, byte[] fileData = null);

        Task<string> UpdateTargetImage(Target updatedTarget, byte[] imageBytes, string oldImageGuid = null);

        Task<string> GetTargetImage(Target target);

        Task<bool> RemoveTargetImage(Target target, string oldGuid = null);

        Task<List<Target>> UpdateTargetsList();
    }
}
