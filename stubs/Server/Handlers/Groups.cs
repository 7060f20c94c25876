// Stands in for the maker's server: group and saga requests.
using System;
using System.Collections.Generic;
using System.Linq;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        public AllGroupResult AllGroup(AllGroupRequest request)
        {
            return Ok(new AllGroupResult { ListGroup = _state.Groups.Select(g => new Group { Id = g.Id, Title = g.Title }).ToArray() });
        }

        /// <summary>The activated groups the item could be added to (those not holding it yet).</summary>
        public AllGroupResult AllActivatedGroup(AllActivatedGroupRequest request)
        {
            return Ok(new AllGroupResult { ListGroup = _state.Groups.Where(g => g.Activated && !g.Items.Contains(request.Id)).Select(g => new Group { Id = g.Id, Title = g.Title }).ToArray() });
        }

        /// <summary>
        /// Creates a group when Id is null, else renames it (when a title is given); then adds
        /// and removes items. The buttons to refresh are the changed items and the group, in the
        /// menus on screen.
        /// </summary>
        public PutGroupResult PutGroup(PutGroupRequest request)
        {
            GroupEntry group;
            if (request.Id == null)
            {
                if (string.IsNullOrWhiteSpace(request.Title))
                    return Fail<PutGroupResult>(ErrorCode.MissingParameter);
                group = new GroupEntry { Id = Guid.NewGuid(), Title = request.Title };
                _state.Groups.Add(group);
            }
            else
            {
                group = _state.Groups.FirstOrDefault(g => g.Id == request.Id.Value);
                if (group == null)
                    return Fail<PutGroupResult>(ErrorCode.NotFound);
                if (!string.IsNullOrWhiteSpace(request.Title))
                    group.Title = request.Title;
            }
            var changed = GroupMembers(group, request.ItemsToAdd, true).Concat(GroupMembers(group, request.ItemsToRemove, false)).ToList();
            changed.Add(group.Id);
            return Ok(new PutGroupResult { GroupId = group.Id, ButtonsToRefresh = Refresh(changed, request.CurrentActiveMenusGuids) });
        }

        public MultipleAddToGroupResult MultipleAddToGroup(MultipleAddToGroupRequest request)
        {
            var group = _state.Groups.FirstOrDefault(g => g.Id == request.GroupId);
            if (group == null)
                return Fail<MultipleAddToGroupResult>(ErrorCode.NotFound);
            GroupMembers(group, request.ItemIds, true);
            return Ok(new MultipleAddToGroupResult());
        }

        public MultipleRemoveFromGroupResult MultipleRemoveFromGroup(MultipleRemoveFromGroupRequest request)
        {
            var group = _state.Groups.FirstOrDefault(g => g.Id == request.GroupId);
            if (group == null)
                return Fail<MultipleRemoveFromGroupResult>(ErrorCode.NotFound);
            GroupMembers(group, request.ItemIds, false);
            return Ok(new MultipleRemoveFromGroupResult());
        }

        /// <summary>The name of the saga that holds the item, offered as a new group's name.</summary>
        public SagaNameResult SagaName(SagaNameRequest request)
        {
            var saga = _state.Groups.FirstOrDefault(g => g.Saga && g.Items.Contains(request.ItemId));
            return saga == null ? Fail<SagaNameResult>(ErrorCode.NotFound) : Ok(new SagaNameResult { SagaName = saga.Title });
        }

        /// <summary>The group takes the picture of one of its items.</summary>
        public SetGroupPictureResult SetGroupPicture(SetGroupPictureRequest request)
        {
            var group = _state.Groups.FirstOrDefault(g => g.Id == request.GroupId);
            if (group == null || !group.Items.Contains(request.ItemId))
                return Fail<SetGroupPictureResult>(ErrorCode.NotFound);
            group.PictureItemId = request.ItemId;
            return Ok(new SetGroupPictureResult());
        }

        /// <summary>
        /// The group becomes a saga and takes the picture of the item's saga (another saga that
        /// holds the item), or of the item itself.
        /// </summary>
        public ErrorCodeResult SetGroupSaga(SetGroupSagaRequest request)
        {
            var group = _state.Groups.FirstOrDefault(g => g.Id == request.GroupId);
            if (group == null || FindItem(request.ItemId) == null)
                return Fail<ErrorCodeResult>(ErrorCode.NotFound);
            var saga = _state.Groups.FirstOrDefault(g => g != group && g.Saga && g.Items.Contains(request.ItemId));
            group.Saga = true;
            group.PictureItemId = saga?.PictureItemId ?? request.ItemId;
            return Ok(new ErrorCodeResult());
        }

        /// <summary>Adds or removes the known items; gives the ids that changed.</summary>
        private List<Guid> GroupMembers(GroupEntry group, Guid[] itemIds, bool add)
        {
            var changed = (itemIds ?? new Guid[0]).Distinct().Where(id => add ? FindItem(id) != null && !group.Items.Contains(id) : group.Items.Contains(id)).ToList();
            if (add)
                group.Items.AddRange(changed);
            else
                group.Items.RemoveAll(changed.Contains);
            if (!add && group.PictureItemId.HasValue && changed.Contains(group.PictureItemId.Value))
                group.PictureItemId = null;
            return changed;
        }
    }
}
